/*
 * Exposes K4K profile validation as a service operation: each call creates a new
 * MTIIntergrationLogic and returns its result unchanged, and any exception it throws becomes a
 * system-error result instead of escaping.
 */
using ClaimDi.Business;
using ClaimDi.DataAccess.Object.API;
using System;
using System.ServiceModel;
using System.ServiceModel.Web;

namespace Claimdi.WCF.Consumer
{
    public class MTIIntergration : IMTIIntergration
    {
        public BaseResult<APIAccountProfileIdAndCarIdResponse> ValidateK4KProfile(APIAccountProfileIdAndCarIdRequest request)
        {
            BaseResult<APIAccountProfileIdAndCarIdResponse> ret = new BaseResult<APIAccountProfileIdAndCarIdResponse>();

            try
            {
                var logic = new ClaimDi.Business.MTIIntergrationLogic();
                ret = logic.ValidateK4KProfile(request);
            }
            catch (Exception ex)
            {
                ret.SystemError(ex);
            }

            return ret;
        }
    }
}
