/*
 * WCF REST contract for inspection tasks, where every route is a POST except the detail GET. Add
 * and update each come in three variants: plain, Quavemex and SharePoint. Each variant has its own
 * request type, but all of them return BaseResult of APIAddTaskInspectionResponse, so callers read
 * one response shape whichever variant they use. A status change to wait-approve and a detail
 * lookup by account id and task id complete the set.
 */
using System;
using System.ServiceModel;
using System.ServiceModel.Web;
using ClaimDi.DataAccess.Object.API;

namespace Claimdi.WCF.Consumer
{
    [ServiceContract]
    public interface ITaskInspection
    {
        [OperationContract]
        [WebInvoke(Method = "POST", UriTemplate = "/add_task_inspection", ResponseFormat = WebMessageFormat.Json)]
        BaseResult<APIAddTaskInspectionResponse> AddTaskInspection(APIAddTaskInspectionRequest request);

        [OperationContract]
        [WebInvoke(Method = "POST", UriTemplate = "/update_task_inspection", ResponseFormat = WebMessageFormat.Json)]
        BaseResult<APIAddTaskInspectionResponse> UpdateTaskInspection(APIUpdateTaskInspectionRequest request);
        
        /// <summary>
        /// ITaskCargo declares the same path with the same request type. Which operation a call
        /// reaches depends on the address each contract's endpoint is hosted at.
        /// </summary>
        [OperationContract]
        [WebInvoke(Method = "POST", UriTemplate = "/update_status_wait_approve", ResponseFormat = WebMessageFormat.Json)]
        BaseResult<Boolean?> UpdateStatusWaitApprove(APIUpdateStatusWaitApproveRequest request);

        /// <summary>
        /// accId and taskId bind by name from the two path segments, and both must be present for
        /// the route to match.
        /// </summary>
        [OperationContract]
        [WebInvoke(Method = "GET", UriTemplate = "/task_inspection_detail/{accId}/{taskId}", ResponseFormat = WebMessageFormat.Json, RequestFormat = WebMessageFormat.Json)]
        BaseResult<APITaskInspectionDetailResponse> GetTaskInspectionDetail(string accId, string taskId);

        /// <summary>
        /// Paths must stay unique within this contract, so each new variant needs its own route
        /// name.
        /// </summary>
        [OperationContract]
        [WebInvoke(Method = "POST", UriTemplate = "/add_task_inspection_quavemex", ResponseFormat = WebMessageFormat.Json)]
        BaseResult<APIAddTaskInspectionResponse> AddTaskInspectionQuavemex(APIAddTaskInspectionQuavemexRequest request);

        [OperationContract]
        [WebInvoke(Method = "POST", UriTemplate = "/update_task_inspection_quavemex", ResponseFormat = WebMessageFormat.Json)]
        BaseResult<APIAddTaskInspectionResponse> UpdateTaskInspectionQuavemex(APIUpdateTaskInspectionQuavemexRequest request);

        [OperationContract]
        [WebInvoke(Method = "POST", UriTemplate = "/add_task_inspection_sharepoint", ResponseFormat = WebMessageFormat.Json)]
        BaseResult<APIAddTaskInspectionResponse> AddTaskInspectionSharePoint(APIAddTaskInspectionSharePointRequest request);
        
        [OperationContract]
        [WebInvoke(Method = "POST", UriTemplate = "/update_task_inspection_sharepoint", ResponseFormat = WebMessageFormat.Json)]
        BaseResult<APIAddTaskInspectionResponse> UpdateTaskInspectionSharePoint(APIUpdateTaskInspectionSharePointRequest request);

    }
}
