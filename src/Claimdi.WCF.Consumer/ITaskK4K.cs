/*
 * WCF REST contract for K4K tasks, with JSON on every route. The POST routes create a request,
 * update and fetch the latest matching, validate a policy, record acceptance, clear an action
 * token and cancel a token. The GET routes read a matching by token id, a task by owner token id,
 * a task detail by account id and task id, and a notice by task id. UpdateMatching, GetK4KMatching
 * and GetK4KMatchingLatest all return APITaskK4KMatchingResponse, while UpdateK4KAccept and
 * ClearActionToken share APIUpdateK4KAcceptResponse.
 */
using ClaimDi.DataAccess.Object.API;
using System;
using System.ServiceModel;
using System.ServiceModel.Web;

namespace Claimdi.WCF.Consumer
{
    [ServiceContract]
    public interface ITaskK4K
    {
        [OperationContract]
        [WebInvoke(Method = "POST", UriTemplate = "/request_k4k", ResponseFormat = WebMessageFormat.Json, RequestFormat = WebMessageFormat.Json)]
        BaseResult<APITaskK4KResponse> RequestK4K(APITaskK4KRequest request);

        [OperationContract]
        [WebInvoke(Method = "POST", UriTemplate = "/update_matching", ResponseFormat = WebMessageFormat.Json, RequestFormat = WebMessageFormat.Json)]
        BaseResult<APITaskK4KMatchingResponse> UpdateMatching(APITaskK4KMatchingRequest request);

        /// <summary>
        /// {tokenId} is bound from a single path segment, so the token must fit within one segment
        /// of the URL.
        /// </summary>
        [OperationContract]
        [WebInvoke(Method = "GET", UriTemplate = "/k4k_matching/{tokenId}", ResponseFormat = WebMessageFormat.Json, RequestFormat = WebMessageFormat.Json)]
        BaseResult<APITaskK4KMatchingResponse> GetK4KMatching(string tokenId);

        [OperationContract]
        [WebInvoke(Method = "POST", UriTemplate = "/k4k_matching_latest", ResponseFormat = WebMessageFormat.Json, RequestFormat = WebMessageFormat.Json)]
        BaseResult<APITaskK4KMatchingResponse> GetK4KMatchingLatest(APIK4KMatchingLatestRequest request);

        /// <summary>
        /// Returns a BaseResult of K4KResult rather than one of the API response types used by the
        /// other operations here.
        /// </summary>
        [OperationContract]
        [WebInvoke(Method = "POST", UriTemplate = "/validate_policy", ResponseFormat = WebMessageFormat.Json, RequestFormat = WebMessageFormat.Json)]
          BaseResult<K4KResult> ValidatePolicy(APIValidatePolicyRequest request);

        [OperationContract]
        [WebInvoke(Method = "POST", UriTemplate = "/update_k4k_accept", ResponseFormat = WebMessageFormat.Json, RequestFormat = WebMessageFormat.Json)]
        BaseResult<APIUpdateK4KAcceptResponse> UpdateK4KAccept(APITaskUpdateK4KAcceptRequest request);

        /// <summary>
        /// Answers with the same response type as UpdateK4KAccept, so a client can parse both
        /// replies the same way.
        /// </summary>
        [OperationContract]
        [WebInvoke(Method = "POST", UriTemplate = "/clear_action_token", ResponseFormat = WebMessageFormat.Json, RequestFormat = WebMessageFormat.Json)]
        BaseResult<APIUpdateK4KAcceptResponse> ClearActionToken(APIClearActionTokenRequest request);

        [OperationContract]
        [WebInvoke(Method = "POST", UriTemplate = "/cancel_token", ResponseFormat = WebMessageFormat.Json, RequestFormat = WebMessageFormat.Json)]
        BaseResult<Boolean?> CancelToken(APICancelTokenRequest request);

        /// <summary>
        /// ownerTokenId comes from the path, and a request without that segment matches no route.
        /// </summary>
        [OperationContract]
        [WebInvoke(Method = "GET", UriTemplate = "/task_by_owner/{ownerTokenId}", ResponseFormat = WebMessageFormat.Json, RequestFormat = WebMessageFormat.Json)]
        BaseResult<APITaskK4KInfoResponse> GetTaskByOwnerTokenId(string ownerTokenId);

        [OperationContract]
        [WebInvoke(Method = "GET", UriTemplate = "/task_k4k_detail/{accId}/{taskId}", ResponseFormat = WebMessageFormat.Json, RequestFormat = WebMessageFormat.Json)]
        BaseResult<APITaskK4KDetailResponse> GetTaskK4KDetail(string accId, string taskId);

        /// <summary>
        /// Returns a bare String with no BaseResult wrapper, unlike every other operation in this
        /// contract.
        /// </summary>
        [OperationContract]
        [WebInvoke(Method = "GET", UriTemplate = "/test_get_notice/{taskId}", ResponseFormat = WebMessageFormat.Json, RequestFormat = WebMessageFormat.Json)]
        String TestGetNotice(string taskId);

    }
}
