// Stand-in for System.ServiceModel.Activation.ServiceRoute, which Mono does not have.
// It routes "prefix/{*path}" to the service type: the [WebInvoke] operation of its contract
// interfaces is found by HTTP method and UriTemplate, called on the ASP.NET request thread
// (so HttpContext.Current works inside it), and its result is written as JSON.
using System.IO;
using System.Linq;
using System.Runtime.Serialization.Json;
using System.ServiceModel.Web;
using System.Web;
using System.Web.Routing;

namespace System.ServiceModel.Activation
{
    public class ServiceRoute : Route
    {
        /// <summary>
        /// serviceHostFactory is ignored in this stub, unlike WCF, where the factory builds the
        /// service host behind the route.
        /// </summary>
        public ServiceRoute(string routePrefix, ServiceHostFactoryBase serviceHostFactory, Type serviceType)
            : base(routePrefix + "/{*path}", new ServiceRouteHandler(serviceType))
        {
        }
    }

    internal class ServiceRouteHandler : IRouteHandler, IHttpHandler
    {
        private readonly Type _serviceType;

        public ServiceRouteHandler(Type serviceType)
        {
            _serviceType = serviceType;
        }

        public bool IsReusable => true;

        public IHttpHandler GetHttpHandler(RequestContext requestContext) => this;

        public void ProcessRequest(HttpContext context)
        {
            var request = context.Request;
            var baseUri = new Uri("http://localhost/");
            var candidate = new Uri(baseUri, (string)request.RequestContext.RouteData.Values["path"] + request.Url.Query);

            foreach (var method in _serviceType.GetInterfaces().SelectMany(i => i.GetMethods()))
            {
                // Only [WebInvoke] operations are matched here, unlike WCF, which also dispatches
                // [WebGet] operations.
                var invoke = method.GetCustomAttributes(typeof(WebInvokeAttribute), false).Cast<WebInvokeAttribute>().FirstOrDefault();
                if (invoke == null || !string.Equals(invoke.Method, request.HttpMethod, StringComparison.OrdinalIgnoreCase))
                    continue;
                var match = new UriTemplate(invoke.UriTemplate).Match(baseUri, candidate);
                if (match == null)
                    continue;

                var args = method.GetParameters().Select(p =>
                {
                    if (match.BoundVariables[p.Name] != null)
                        return match.BoundVariables[p.Name];
                    if (p.ParameterType == typeof(Stream))
                        return request.InputStream;
                    return request.ContentLength > 0 ? new DataContractJsonSerializer(p.ParameterType).ReadObject(request.InputStream) : null;
                }).ToArray();

                var result = method.Invoke(Activator.CreateInstance(_serviceType), args);
                context.Response.ContentType = "application/json; charset=utf-8";
                new DataContractJsonSerializer(method.ReturnType).WriteObject(context.Response.OutputStream, result);
                return;
            }
            context.Response.StatusCode = 404;
        }
    }
}
