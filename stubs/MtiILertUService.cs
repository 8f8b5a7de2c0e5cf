// Stand-in for MTI's iLertU web service (the proxy of a web reference in the original), which
// can't be reached here: each alert it gets is kept in its own file under App_Data/ILertU,
// and it answers with a case number that it makes.
using System;
using System.IO;
using System.Web.Hosting;

namespace Claimdi.WCF.Consumer.com.melvilor.mtiilertu
{
    public class Service
    {
        public string AddCase(string accId, string place, string description)
        {
            string caseNo = "IL" + DateTime.Now.ToString("yyyyMMddHHmmss") + Guid.NewGuid().ToString("N").Substring(0, 4).ToUpper();
            string folder = HostingEnvironment.MapPath("~/App_Data/ILertU");
            Directory.CreateDirectory(folder);
            File.WriteAllLines(Path.Combine(folder, caseNo + ".txt"), new[] { caseNo, accId, place, description });
            return caseNo;
        }
    }
}
