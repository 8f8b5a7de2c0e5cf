/*
 * WCF REST contract for cargo tasks. Two POST routes add or update a task, and both answer with
 * APIAddTaskNaResponse. A GET reads one task's detail by account id and task id, and another POST
 * moves a task to wait-approve status.
 */
using System;
using System.ServiceModel;
using System.ServiceModel.Web;
using ClaimDi.DataAccess.Object.API;

namespace Claimdi.WCF.Consumer
{
    [ServiceContract]
    public interface ITaskCargo
    {
        [OperationContract]
        [WebInvoke(Method = "POST", UriTemplate = "/add_task_cargo", ResponseFormat = WebMessageFormat.Json)]
        BaseResult<APIAddTaskNaResponse> AddTaskCargo(APIAddTaskCargoInsurerRequest request);

        [OperationContract]
        [WebInvoke(Method = "POST", UriTemplate = "/update_task_cargo", ResponseFormat = WebMessageFormat.Json)]
        BaseResult<APIAddTaskNaResponse> UpdateTaskCargo(APIUpdateTaskCargoInsurerRequest request);

        [OperationContract]
        [WebInvoke(Method = "GET", UriTemplate = "/task_cargo_detail/{accId}/{taskId}", ResponseFormat = WebMessageFormat.Json, RequestFormat = WebMessageFormat.Json)]
        BaseResult<APITaskCargoDetailResponse> GetTaskCargoDetail(string accId, string taskId);

        /// <summary>
        /// ITaskInspection declares the same path with the same request type. Which operation a
        /// call reaches depends on the address each contract's endpoint is hosted at.
        /// </summary>
        [OperationContract]
        [WebInvoke(Method = "POST", UriTemplate = "/update_status_wait_approve", ResponseFormat = WebMessageFormat.Json)]
        BaseResult<Boolean?> UpdateStatusWaitApprove(APIUpdateStatusWaitApproveRequest request);
    }
}
