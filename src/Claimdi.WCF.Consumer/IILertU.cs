/*
 * WCF REST contract with two POST routes, /road_side and /accident. Both take the same
 * ILertURequest JSON body and return the same BaseResult of ILertUResponse, so only the path
 * decides which operation runs.
 */
using ClaimDi.DataAccess.Object.API;
using System;
using System.ServiceModel;
using System.ServiceModel.Web;

namespace Claimdi.WCF.Consumer
{
    [ServiceContract]
    public interface IILertU
    {
    
        [OperationContract]
        [WebInvoke(Method = "POST", UriTemplate = "/road_side", ResponseFormat = WebMessageFormat.Json, RequestFormat = WebMessageFormat.Json)]
        BaseResult<ILertUResponse> LertRoadSide(ILertURequest request);

        [OperationContract]
        [WebInvoke(Method = "POST", UriTemplate = "/accident", ResponseFormat = WebMessageFormat.Json, RequestFormat = WebMessageFormat.Json)]
        BaseResult<ILertUResponse> LertCarAccident(ILertURequest request);
    }
}
