/*
 * WCF REST contract with one parameterless GET on /secret_key that returns a BaseResult of
 * APITokenResponse as JSON, with no wrapper element around the response.
 */
using ClaimDi.DataAccess.Object.API;
using System;
using System.ServiceModel;
using System.ServiceModel.Web;

namespace Claimdi.WCF.Consumer
{
    [ServiceContract]
    public interface IAuthentication
    {
        [OperationContract]
        [WebInvoke(Method = "GET", UriTemplate = "/secret_key", BodyStyle = WebMessageBodyStyle.Bare, ResponseFormat = WebMessageFormat.Json)]
        BaseResult<APITokenResponse> Token();
    }
}
