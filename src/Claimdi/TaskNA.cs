namespace Claimdi.WCF.Consumer
{
    /// <summary>The "na" route's service: its contract has no operation yet.</summary>
    public class TaskNA : Authorization
    {
    }
}
