/*
 * Checks the roadside and accident alert routes. A roadside alert gets a positive LogId. An
 * accident gets a CaseNo whose file under App_Data/ILertU holds the place. Missing fields give
 * 405, and a missing Key gives 401.
 */
using Xunit;

namespace Claimdi.Tests;

[Collection("site")]
public class ILertUTests(SiteFixture site)
{
    [Fact]
    public void RoadSideAlertIsLogged()
    {
        var alert = site.Post("ilertu/road_side", new { AccId = site.SignUp(), Place = "Rama 4", Description = "Flat tyre" }, SiteFixture.Key);
        Assert.True(alert.Result().GetProperty("LogId").GetInt64() > 0);
        Assert.Equal("405", site.Post("ilertu/road_side", new { AccId = "a" }, SiteFixture.Key).Status());
    }

    [Fact]
    public void AccidentIsSentToILertUAndItsCaseNumberKept()
    {
        var alert = site.Post("ilertu/accident", new { AccId = site.SignUp(), Place = "Sukhumvit 21", Description = "Two cars" }, SiteFixture.Key).Result();
        string caseFile = Path.Combine(site.Site, "App_Data", "ILertU", alert.Str("CaseNo") + ".txt");
        Assert.Contains("Sukhumvit 21", File.ReadAllLines(caseFile));
        Assert.Equal("401", site.Post("ilertu/accident", new { AccId = site.SignUp(), Place = "Silom", Description = "Two cars" }).Status());
    }
}
