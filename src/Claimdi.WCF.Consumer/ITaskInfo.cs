/*
 * WCF REST contract for task images and task search. One POST takes the raw upload body, another
 * sets an upload flag, and a third searches tasks by JSON criteria.
 */
using ClaimDi.DataAccess.Object.API;
using System;
using System.IO;
using System.ServiceModel;
using System.ServiceModel.Web;

namespace Claimdi.WCF.Consumer
{
    [ServiceContract]
    public interface ITaskInfo
    {

        /// <summary>
        /// Because the only parameter is a Stream, WCF passes in the unparsed request body and does
        /// not deserialize it as JSON.
        /// </summary>
        [OperationContract]
        [WebInvoke(Method = "POST", UriTemplate = "/upload_image", ResponseFormat = WebMessageFormat.Json)]
        BaseResult<APIUploadImageResponse> UploadImage(Stream data);

        [OperationContract]
        [WebInvoke(Method = "POST", UriTemplate = "/update_flag_upload_image", ResponseFormat = WebMessageFormat.Json)]
        BaseResult<Boolean?> UpdateIsUploadPicture(APIUpdateIsUploadPicture request);

        [OperationContract]
        [WebInvoke(Method = "POST", UriTemplate = "/tasks", ResponseFormat = WebMessageFormat.Json)]
        BaseResult<APITasksResponse> GetTasks(APITaskSearch request);
    }
}
