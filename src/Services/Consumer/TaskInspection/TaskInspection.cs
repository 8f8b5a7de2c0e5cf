/*
 * Exposes inspection-task operations as thin wrappers over TaskConsumerLogic, including Quavemex
 * and SharePoint variants of add and update. The constructor runs Authorize and then
 * GetLanguageCode from the Authorization base, and each operation checks the inherited
 * _authenStatus before doing anything. An authorized call builds a fresh TaskConsumerLogic,
 * forwards the request and returns that logic's BaseResult as it is. An unauthorized call returns
 * result.Unauthorized() and creates no logic object. Exceptions thrown inside the try are caught
 * and recorded with SystemError on the result the method created at its start.
 */
using ClaimDi.Business;
using ClaimDi.Business.Master;
using ClaimDi.DataAccess.Object.API;
using System;
using System.ServiceModel;
using System.ServiceModel.Web;
using System.Web;

namespace Claimdi.WCF.Consumer
{
    public class TaskInspection : Authorization, ITaskInspection
    {
        /// <summary>
        /// Order matters here. Authorize and GetLanguageCode run once per service instance, so both
        /// have run before any operation reads _authenStatus or _language.
        /// </summary>
        public TaskInspection()
        {
            Authorize();
            GetLanguageCode();
        }
        public BaseResult<APIAddTaskInspectionResponse> AddTaskInspection(APIAddTaskInspectionRequest request)
        {
            var result = new BaseResult<APIAddTaskInspectionResponse>();

            try
            {
                if (_authenStatus)
                {
                    // Every write operation in this class passes the literal "th" to
                    // TaskConsumerLogic. Only GetTaskInspectionDetail passes _language, so only
                    // that read follows the language resolved in the constructor.
                    TaskConsumerLogic logic = new TaskConsumerLogic("th");
                    result = logic.AddTaskInspection(request);
                }
                else
                {
                    result.Unauthorized();
                }
            }
            catch (Exception ex)
            {
                // When logic.AddTaskInspection throws, result is never reassigned. SystemError
                // therefore marks the empty BaseResult created at the top of the method, and the
                // caller still receives a result object.
                result.SystemError(ex);
            }
            return result;
        }

        public BaseResult<APIAddTaskInspectionResponse> UpdateTaskInspection(APIUpdateTaskInspectionRequest request)
        {
            var result = new BaseResult<APIAddTaskInspectionResponse>();

            try
            {
                if (_authenStatus)
                {
                    TaskConsumerLogic logic = new TaskConsumerLogic("th");
                    result = logic.UpdateTaskInspection(request);
                }
                else
                {
                    result.Unauthorized();
                }
            }
            catch (Exception ex)
            {
                result.SystemError(ex);
            }
            return result;
        }

        public BaseResult<bool?> UpdateStatusWaitApprove(APIUpdateStatusWaitApproveRequest request)
        {
            var result = new BaseResult<bool?>();

            try
            {
                if (_authenStatus)
                {
                    TaskConsumerLogic logic = new TaskConsumerLogic("th");
                    // The cargo service's version of this operation builds its logic with
                    // _language, but this one uses "th". Both versions pass HttpContext.Current,
                    // the ASP.NET context of the current request.
                    result = logic.UpdateStatusWaitApprove(request, HttpContext.Current);
                }
                else
                {
                    result.Unauthorized();
                }
            }
            catch (Exception ex)
            {
                result.SystemError(ex);
            }
            return result;
        }

        /// <summary>
        /// The account id and task id arrive as raw strings and are forwarded without any checks
        /// here. Empty or null ids are left to GetTaskInspectionDetail to handle.
        /// </summary>
        public BaseResult<APITaskInspectionDetailResponse> GetTaskInspectionDetail(string accId, string taskId)
        {
            var result = new BaseResult<APITaskInspectionDetailResponse>();

            try
            {
                if (_authenStatus)
                {
                    TaskConsumerLogic logic = new TaskConsumerLogic(_language);
                    result = logic.GetTaskInspectionDetail(accId, taskId);
                }
                else
                {
                    result.Unauthorized();
                }
            }
            catch (Exception ex)
            {
                result.SystemError(ex);
            }

            return result;
        }

        /// <summary>
        /// The Quavemex add and update operations take their own request types. They return the
        /// same APIAddTaskInspectionResponse type as the plain add and update operations.
        /// </summary>
        public BaseResult<APIAddTaskInspectionResponse> AddTaskInspectionQuavemex(APIAddTaskInspectionQuavemexRequest request)
        {
            var result = new BaseResult<APIAddTaskInspectionResponse>();

            try
            {
                if (_authenStatus)
                {
                    TaskConsumerLogic logic = new TaskConsumerLogic("th");
                    // The authorization check, the "th" language and the exception handling are
                    // the same as in AddTaskInspection. Only the TaskConsumerLogic method that
                    // receives the request differs.
                    result = logic.AddTaskInspectionQuavemex(request);
                }
                else
                {
                    result.Unauthorized();
                }
            }
            catch (Exception ex)
            {
                result.SystemError(ex);
            }
            return result;
        }

        public BaseResult<APIAddTaskInspectionResponse> UpdateTaskInspectionQuavemex(APIUpdateTaskInspectionQuavemexRequest request)
        {
            var result = new BaseResult<APIAddTaskInspectionResponse>();

            try
            {
                if (_authenStatus)
                {
                    TaskConsumerLogic logic = new TaskConsumerLogic("th");
                    result = logic.UpdateTaskInspectionQuavemex(request);
                }
                else
                {
                    result.Unauthorized();
                }
            }
            catch (Exception ex)
            {
                result.SystemError(ex);
            }
            return result;
        }

        /// <summary>
        /// The SharePoint variants follow the same pattern. They differ only in their request types
        /// and in the TaskConsumerLogic method they call.
        /// </summary>
        public BaseResult<APIAddTaskInspectionResponse> AddTaskInspectionSharePoint(APIAddTaskInspectionSharePointRequest request)
        {
            var result = new BaseResult<APIAddTaskInspectionResponse>();

            try
            {
                if (_authenStatus)
                {
                    TaskConsumerLogic logic = new TaskConsumerLogic("th");
                    result = logic.AddTaskInspectionSharePoint(request);
                }
                else
                {
                    result.Unauthorized();
                }
            }
            catch (Exception ex)
            {
                result.SystemError(ex);
            }
            return result;
        }

        public BaseResult<APIAddTaskInspectionResponse> UpdateTaskInspectionSharePoint(APIUpdateTaskInspectionSharePointRequest request)
        {
            var result = new BaseResult<APIAddTaskInspectionResponse>();

            try
            {
                if (_authenStatus)
                {
                    TaskConsumerLogic logic = new TaskConsumerLogic("th");
                    result = logic.UpdateTaskInspectionSharePoint(request);
                }
                else
                {
                    result.Unauthorized();
                }
            }
            catch (Exception ex)
            {
                result.SystemError(ex);
            }
            return result;
        }
    }
}
