/*
 * WCF REST contract with one POST route, /validate_k4k_profile. It takes an
 * APIAccountProfileIdAndCarIdRequest JSON body and answers in JSON with a BaseResult of the paired
 * response type.
 */
using ClaimDi.DataAccess.Object.API;
using System;
using System.ServiceModel.Web;
using System.ServiceModel;

namespace Claimdi.WCF.Consumer
{
    [ServiceContract]
    public interface IMTIIntergration
    {
        [OperationContract]
        [WebInvoke(Method = "POST", UriTemplate = "/validate_k4k_profile", ResponseFormat = WebMessageFormat.Json, RequestFormat = WebMessageFormat.Json)]
        BaseResult<APIAccountProfileIdAndCarIdResponse> ValidateK4KProfile(APIAccountProfileIdAndCarIdRequest request);



    }
}
