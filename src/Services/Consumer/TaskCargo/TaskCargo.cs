/*
 * Exposes cargo-task service operations that check the caller's authorization and then hand each
 * request to a business-logic object built for that call, returning its BaseResult unchanged. The
 * constructor runs Authorize and then GetLanguageCode from the Authorization base before any
 * operation reads the inherited _authenStatus or _language. Every operation follows the same
 * pattern. Unauthorized callers get result.Unauthorized() and no logic object is created. Any
 * exception raised inside the try is recorded with SystemError on the result.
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
    public class TaskCargo : Authorization, ITaskCargo
    {
        public TaskCargo()
        {
            Authorize();
            GetLanguageCode();
        }
        public BaseResult<APIAddTaskNaResponse> AddTaskCargo(APIAddTaskCargoInsurerRequest request)
        {
            var result = new BaseResult<APIAddTaskNaResponse>();

            try
            {
                if (_authenStatus)
                {
                    // This passes the literal "th" rather than _language, so the call does not use
                    // the language resolved by GetLanguageCode. GetTaskCargoDetail is the one
                    // cargo read that passes _language.
                    TaskCargoConsumerLogic logic = new TaskCargoConsumerLogic("th");
                    result = logic.AddTaskCargo(request);
                }
                else
                {
                    result.Unauthorized();
                }
            }
            catch (Exception ex)
            {
                // If the logic call throws, the assignment to result never happens. SystemError
                // therefore marks the empty instance created at the top of the method, not
                // anything the logic had partly built.
                result.SystemError(ex);
            }
            return result;
        }

        public BaseResult<APIAddTaskNaResponse> UpdateTaskCargo(APIUpdateTaskCargoInsurerRequest request)
        {
            var result = new BaseResult<APIAddTaskNaResponse>();

            try
            {
                if (_authenStatus)
                {
                    TaskCargoConsumerLogic logic = new TaskCargoConsumerLogic("th");
                    result = logic.UpdateTaskCargo(request);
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

        public BaseResult<APITaskCargoDetailResponse> GetTaskCargoDetail(string accId, string taskId)
        {
            var result = new BaseResult<APITaskCargoDetailResponse>();

            try
            {
                if (_authenStatus)
                {
                    TaskCargoConsumerLogic logic = new TaskCargoConsumerLogic(_language);
                    result = logic.GetTaskCargoDetail(accId, taskId);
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
                    // Status changes go through TaskConsumerLogic rather than
                    // TaskCargoConsumerLogic. The logic also receives HttpContext.Current, the
                    // ASP.NET context of the current request.
                    TaskConsumerLogic logic = new TaskConsumerLogic(_language);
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
    }
}
