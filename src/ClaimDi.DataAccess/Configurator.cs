/*
 * Loads the application's settings from the appSettings section into static properties with
 * private setters, which the rest of the program reads. Initialize must run before any property is
 * used; until then every property is null. Plain values are copied as they are. The image folders
 * and database file are given as virtual paths and turned into physical disk paths. The schema
 * script always comes from a fixed App_Data location.
 */
using System.Configuration;
using System.Web.Hosting;

namespace ClaimDi.DataAccess
{
    public static class Configurator
    {
        public static string ClaimdiSecurityKey { get; private set; }
        public static string ApiUserKey { get; private set; }
        public static string ApiAppKey { get; private set; }
        public static string ApiPassword { get; private set; }
        public static string iOSVersion { get; private set; }
        public static string AndroidVersion { get; private set; }
        public static string iOSVersionQuavemex { get; private set; }
        public static string AndroidVersionQuavemex { get; private set; }
        public static string iOSVersionCpy { get; private set; }
        public static string AndroidVersionCpy { get; private set; }
        public static string ImageProfile { get; private set; }
        public static string ImageK4K { get; private set; }
        public static string ImageClaim { get; private set; }
        public static string DatabaseFile { get; private set; }
        public static string SchemaFile { get; private set; }

        public static void Initialize()
        {
            var settings = ConfigurationManager.AppSettings;
            // A key missing from appSettings gives null here rather than an error, so a missing
            // setting shows up only where it is used.
            ClaimdiSecurityKey = settings["ClaimdiSecurityKey"];
            ApiUserKey = settings["ApiUserKey"];
            ApiAppKey = settings["ApiAppKey"];
            ApiPassword = settings["ApiPassword"];
            iOSVersion = settings["iOSVersion"];
            AndroidVersion = settings["AndroidVersion"];
            iOSVersionQuavemex = settings["iOSVersionQuavemex"];
            AndroidVersionQuavemex = settings["AndroidVersionQuavemex"];
            iOSVersionCpy = settings["iOSVersionCpy"];
            AndroidVersionCpy = settings["AndroidVersionCpy"];
            // HostingEnvironment.MapPath resolves a virtual path such as ~/App_Data/x against the
            // site's root folder, so these values depend on the app running under ASP.NET hosting.
            ImageProfile = HostingEnvironment.MapPath(settings["ImageProfile"]);
            ImageK4K = HostingEnvironment.MapPath(settings["ImageK4K"]);
            ImageClaim = HostingEnvironment.MapPath(settings["ImageClaim"]);
            DatabaseFile = HostingEnvironment.MapPath(settings["DatabaseFile"]);
            SchemaFile = HostingEnvironment.MapPath("~/App_Data/Schema.sql");
        }
    }
}
