/*
 * WCF REST contract for bike tasks. A POST records a scanned task QR code, and two GET routes list
 * an account's tasks or read one task.
 */
using ClaimDi.DataAccess.Object.API;
using System;
using System.ServiceModel;
using System.ServiceModel.Web;

namespace Claimdi.WCF.Consumer
{
    [ServiceContract]
    public interface ITaskBikeInfo
    {
        [OperationContract]
        [WebInvoke(Method = "POST", UriTemplate = "/scan_task_qrcode", ResponseFormat = WebMessageFormat.Json)]
        BaseResult<Boolean?> ScanTaskQRCode(APIScanTaskQRCodeRequest request);

        [OperationContract]
        [WebInvoke(Method = "GET", UriTemplate = "/tasks/{accId}", ResponseFormat = WebMessageFormat.Json)]
        BaseResult<APITaskBikeListResponse> GetTasks(string accId);

        /// <summary>
        /// Both ids come from the query string, for example /task?acc_id=7&amp;task_id=12. If a key
        /// is absent, its parameter binds as null and the route still matches.
        /// </summary>
        [OperationContract]
        [WebInvoke(Method = "GET", UriTemplate = "/task?acc_id={accId}&task_id={taskId}", ResponseFormat = WebMessageFormat.Json)]
        BaseResult<APITaskBikeInfoResponse> GetTask(string accId, string taskId);
        
    }
}
