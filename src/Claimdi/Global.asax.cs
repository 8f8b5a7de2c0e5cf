/*
 * Boots the web application. On start it initializes the configuration of both data-access
 * libraries, registers one REST route per service class, and configures log4net. Each ServiceRoute
 * maps a URL prefix to a service type hosted by WebServiceHostFactory, for example "user" to
 * Account and "carinfo" to CarInfo. Requests under that prefix then reach that service's web
 * operations. The other event handlers do nothing beyond reading the session ID at session start.
 */
using System;
using System.Web;
using System.Web.Routing;
using System.ServiceModel.Activation;

using System.ServiceModel;
using System.ServiceModel.Web;
using ClaimDi.DataAccess;
using Anywhere2Go.DataAccess.Object;
using Anywhere2Go.Library;
using Anywhere2Go.DataAccess;

namespace Claimdi.WCF.Consumer
{
    public class Global : System.Web.HttpApplication
    {

        protected void Application_Start(object sender, EventArgs e)
        {
            // Both configurators are initialized before any route is registered, so services
            // created by later requests find configuration already loaded.
            ClaimDi.DataAccess.Configurator.Initialize();
            Anywhere2Go.DataAccess.Object.Configurator.Initialize();
            // WebServiceHostFactory hosts each type with the web HTTP binding, so operations are
            // reached by plain HTTP under the prefix given here.
            RouteTable.Routes.Add(new ServiceRoute("master", new WebServiceHostFactory(), typeof(Master)));
            RouteTable.Routes.Add(new ServiceRoute("authentication", new WebServiceHostFactory(), typeof(Authentication)));
            RouteTable.Routes.Add(new ServiceRoute("user", new WebServiceHostFactory(), typeof(Account)));
            RouteTable.Routes.Add(new ServiceRoute("carinfo", new WebServiceHostFactory(), typeof(CarInfo)));
            RouteTable.Routes.Add(new ServiceRoute("k4k", new WebServiceHostFactory(), typeof(TaskK4K)));
            RouteTable.Routes.Add(new ServiceRoute("na", new WebServiceHostFactory(), typeof(TaskNA)));
            RouteTable.Routes.Add(new ServiceRoute("inspection", new WebServiceHostFactory(), typeof(TaskInspection)));
            RouteTable.Routes.Add(new ServiceRoute("taskinfo", new WebServiceHostFactory(), typeof(TaskInfo)));
            RouteTable.Routes.Add(new ServiceRoute("ilertu", new WebServiceHostFactory(), typeof(ILertU)));
            RouteTable.Routes.Add(new ServiceRoute("mtiintergration", new WebServiceHostFactory(), typeof(MTIIntergration)));
            RouteTable.Routes.Add(new ServiceRoute("taskbikeinfo", new WebServiceHostFactory(), typeof(TaskBikeInfo)));
            RouteTable.Routes.Add(new ServiceRoute("cargo", new WebServiceHostFactory(), typeof(TaskCargo)));

            // XmlConfigurator.Configure() with no arguments reads the log4net section from the
            // application's configuration file.
            log4net.Config.XmlConfigurator.Configure();
        }

        protected void Session_Start(object sender, EventArgs e)
        {
            string sessionId = Session.SessionID;
        }

        protected void Application_BeginRequest(Object sender, EventArgs e)
        {
        }

        protected void Application_AuthenticateRequest(object sender, EventArgs e)
        {
        }

        protected void Application_Error(object sender, EventArgs e)
        {

        }

        protected void Session_End(object sender, EventArgs e)
        {

        }

        protected void Application_End(object sender, EventArgs e)
        {

        }
    }
}
