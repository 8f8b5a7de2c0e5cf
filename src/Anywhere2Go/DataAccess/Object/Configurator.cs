/*
 * Reads the mail folder, mapped to a physical path by the web host, and the sender address from
 * app settings; both stay null until Initialize runs.
 */
using System.Configuration;
using System.Web.Hosting;

namespace Anywhere2Go.DataAccess.Object
{
    public static class Configurator
    {
        public static string MailFolder { get; private set; }
        public static string MailFrom { get; private set; }

        public static void Initialize()
        {
            MailFolder = HostingEnvironment.MapPath(ConfigurationManager.AppSettings["MailFolder"]);
            MailFrom = ConfigurationManager.AppSettings["MailFrom"];
        }
    }
}
