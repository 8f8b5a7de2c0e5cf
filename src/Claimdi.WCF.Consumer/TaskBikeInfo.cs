/*
 * Passes bike task requests to TaskBikeLogic after checking the inherited _authenStatus flag, and
 * turns exceptions into a system-error result. GetTask passes _language to the logic, while
 * GetTasks and ScanTaskQRCode always pass "th".
 */
using ClaimDi.DataAccess.Object.API;
using System;
using System.ServiceModel;
using System.ServiceModel.Web;

namespace Claimdi.WCF.Consumer
{
    /// <summary>
    /// Task Bike Information Service
    /// </summary>
    public class TaskBikeInfo : Authorization, ITaskBikeInfo
    {
        #region Constructor
        /// <summary>
        /// Unlike Master, this constructor calls no authorization method, so _authenStatus holds
        /// whatever the Authorization base class leaves in it.
        /// </summary>
        public TaskBikeInfo()
        {
        }
        #endregion

        public BaseResult<APITaskBikeInfoResponse> GetTask(string accId, string taskId)
        {
            BaseResult<APITaskBikeInfoResponse> ret = new BaseResult<APITaskBikeInfoResponse>();

            try
            {
                if (_authenStatus)
                {
                    // The logic is built with the inherited _language, unlike the other two
                    // operations here.
                    var logic = new ClaimDi.Business.Master.TaskBikeLogic(_language);
                    ret = logic.GetTask(accId, taskId);
                }
                else
                {
                    ret.Unauthorized();
                }
            }
            catch (Exception ex)
            {
                ret.SystemError(ex);
            }

            return ret;
        }

        public BaseResult<APITaskBikeListResponse> GetTasks(string accId)
        {
            BaseResult<APITaskBikeListResponse> ret = new BaseResult<APITaskBikeListResponse>();

            try
            {
                if (_authenStatus)
                {
                    // The language is fixed to "th" for the task list, whatever the caller's
                    // language.
                    var logic = new ClaimDi.Business.Master.TaskBikeLogic("th");
                    ret = logic.GetTasks(accId);
                }
                else
                {
                    ret.Unauthorized();
                }
            }
            catch (Exception ex)
            {
                ret.SystemError(ex);
            }

            return ret;
        }

        public BaseResult<bool?> ScanTaskQRCode(APIScanTaskQRCodeRequest request)
        {
            BaseResult<bool?> ret = new BaseResult<bool?>();

            try
            {
                if (_authenStatus)
                {
                    var logic = new ClaimDi.Business.Master.TaskBikeLogic("th");
                    // ScanTaskQRCodeAndAddCar does the scanning and adding. The result it returns
                    // replaces ret entirely.
                    ret = logic.ScanTaskQRCodeAndAddCar(request);
                    // Result is cleared so the caller receives only the status code and message,
                    // never the logic's bool value.
                    ret.Result = null;
                }
                else
                {
                    ret.Unauthorized();
                }
            }
            catch (Exception ex)
            {
                ret.SystemError(ex);
            }

            return ret;
        }
    }
}
