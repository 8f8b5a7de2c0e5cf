/*
 * Exposes K4K operations by forwarding each call to a new RequestK4KLogLogic. These cover
 * requesting, matching, policy validation, accepting, cancelling and clearing tokens, and task
 * lookups. The constructor runs Authorize and then GetLanguageCode from the Authorization base.
 * Each operation checks the inherited _authenStatus and returns result.Unauthorized() when it is
 * false; otherwise it returns the BaseResult produced by the logic. Exceptions inside the try
 * blocks are recorded with SystemError on the method's own freshly created result. TestGetNotice
 * stands outside this pattern: it has no try block and returns a plain string.
 */
using Anywhere2Go.DataAccess.Object;
using ClaimDi.Business;
using ClaimDi.Business.Master;
using ClaimDi.DataAccess.Logic.Master.DataAccess;
using ClaimDi.DataAccess.Object.API;
using System;
using System.ServiceModel;
using System.ServiceModel.Web;
using System.Web;

namespace Claimdi.WCF.Consumer
{
    public class TaskK4K : Authorization, ITaskK4K
    {
        public TaskK4K()
        {
            Authorize();
            GetLanguageCode();
        }
        public BaseResult<APITaskK4KResponse> RequestK4K(APITaskK4KRequest request)
        {
            var result = new BaseResult<APITaskK4KResponse>();

            try
            {
                if (_authenStatus)
                {
                    // RequestK4K, UpdateMatching, GetK4KMatching and GetTaskK4KDetail pass
                    // _language to the logic. Every other operation in this class passes the
                    // literal "th".
                    RequestK4KLogLogic logic = new RequestK4KLogLogic(_language);
                    // The request is saved through SaveRequestK4KLogForAPI, and the BaseResult
                    // that call returns replaces the empty one created above.
                    result = logic.SaveRequestK4KLogForAPI(request);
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

        public BaseResult<APITaskK4KMatchingResponse> UpdateMatching(APITaskK4KMatchingRequest request)
        {
            var result = new BaseResult<APITaskK4KMatchingResponse>();

            try
            {
                if (_authenStatus)
                {
                    // The matching update goes through the same RequestK4KLogLogic as the initial
                    // request. No state is shared between the two calls here, because each
                    // operation builds its own logic object.
                    RequestK4KLogLogic logic = new RequestK4KLogLogic(_language);
                    result = logic.UpdateMatching(request);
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
        /// The token id comes in as a plain string and is forwarded unchecked to
        /// GetK4KMachingForAPI. A null or empty id is handled, if at all, by that method.
        /// </summary>
        public BaseResult<APITaskK4KMatchingResponse> GetK4KMatching(string tokenId)
        {
            var result = new BaseResult<APITaskK4KMatchingResponse>();

            try
            {
                if (_authenStatus)
                {
                    RequestK4KLogLogic logic = new RequestK4KLogLogic(_language);
                    result = logic.GetK4KMachingForAPI(tokenId);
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
        /// This operation takes a request object rather than a bare token id. It returns the same
        /// APITaskK4KMatchingResponse type as GetK4KMatching and UpdateMatching.
        /// </summary>
        public BaseResult<APITaskK4KMatchingResponse> GetK4KMatchingLatest(APIK4KMatchingLatestRequest request)
        {
            var result = new BaseResult<APITaskK4KMatchingResponse>();

            try
            {
                if (_authenStatus)
                {
                    RequestK4KLogLogic logic = new RequestK4KLogLogic("th");
                    result = logic.GetK4KMachingLatestForAPI(request);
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
        /// Policy validation returns BaseResult&lt;K4KResult&gt;, a type from
        /// Anywhere2Go.DataAccess.Object, rather than one of the API response types used elsewhere
        /// in this class.
        /// </summary>
        public BaseResult<K4KResult> ValidatePolicy(APIValidatePolicyRequest request)
        {
            var result = new BaseResult<K4KResult>();

            try
            {
                if (_authenStatus)
                {
                    RequestK4KLogLogic logic = new RequestK4KLogLogic("th");
                    result = logic.ValidatePolicy(request);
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

        public BaseResult<APIUpdateK4KAcceptResponse> UpdateK4KAccept(APITaskUpdateK4KAcceptRequest request)
        {
            var result = new BaseResult<APIUpdateK4KAcceptResponse>();

            try
            {
                if (_authenStatus)
                {
                    RequestK4KLogLogic logic = new RequestK4KLogLogic("th");
                    // UpdateK4KAccept is the only K4K operation that hands HttpContext.Current,
                    // the ASP.NET context of the current request, to the logic.
                    result = logic.UpdateK4KAccept(request, HttpContext.Current);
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
        /// Cancelling a token returns only a nullable bool. ClearActionToken returns the same
        /// APIUpdateK4KAcceptResponse type as UpdateK4KAccept.
        /// </summary>
        public BaseResult<bool?> CancelToken(APICancelTokenRequest request)
        {
            var result = new BaseResult<bool?>();

            try
            {
                if (_authenStatus)
                {
                    RequestK4KLogLogic logic = new RequestK4KLogLogic("th");
                    result = logic.CancelToken(request);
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

        public BaseResult<APIUpdateK4KAcceptResponse> ClearActionToken(APIClearActionTokenRequest request)
        {
            var result = new BaseResult<APIUpdateK4KAcceptResponse>();

            try
            {
                if (_authenStatus)
                {
                    RequestK4KLogLogic logic = new RequestK4KLogLogic("th");
                    result = logic.ClearActionToken(request);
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
        /// This looks up a task by its owner token id. GetTaskK4KDetail instead uses an account id
        /// and a task id.
        /// </summary>
        public BaseResult<APITaskK4KInfoResponse> GetTaskByOwnerTokenId(string ownerTokenId)
        {
            var result = new BaseResult<APITaskK4KInfoResponse>();

            try
            {
                if (_authenStatus)
                {
                    RequestK4KLogLogic logic = new RequestK4KLogLogic("th");
                    result = logic.GetTaskByOwnerTokenId(ownerTokenId);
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
        
        public BaseResult<APITaskK4KDetailResponse> GetTaskK4KDetail(string accId, string taskId)
        {
            var result = new BaseResult<APITaskK4KDetailResponse>();

            try
            {
                if (_authenStatus)
                {
                    RequestK4KLogLogic logic = new RequestK4KLogLogic(_language);
                    // This is the one task-detail read here that passes _language. The owner-token
                    // lookup above uses "th".
                    result = logic.GetTaskK4KDetail(accId, taskId);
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
        /// When the caller is authorized, this calls SendInsuranceNoticeAndSaveNoticeCodeNoticeDate
        /// with the given task id and an empty second argument. There is no try block, so an
        /// exception from the logic reaches the caller instead of becoming a SystemError result.
        /// </summary>
        public string TestGetNotice(string taskId)
        {
            if (_authenStatus)
            {
                RequestK4KLogLogic logic = new RequestK4KLogLogic("th");
                logic.SendInsuranceNoticeAndSaveNoticeCodeNoticeDate(taskId, "");
            }

            // The literal "test" is returned whether or not the caller was authorized. The return
            // value therefore says nothing about whether a notice was sent.
            return "test";
        }
    }

}
