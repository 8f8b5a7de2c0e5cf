/*
 * Accepts roadside and car-accident alerts over WCF and hands each to ILertULogic, returning its
 * BaseResult<ILertUResponse>. The constructor only calls Authorize, so _language stays at its "TH"
 * default; neither operation reads it. The accident path also creates a Service object from the
 * mtiilertu reference namespace and passes it to the logic, while the roadside path uses the logic
 * alone.
 */
using Anywhere2Go.Library;
using Claimdi.WCF.Consumer.com.melvilor.mtiilertu;
using ClaimDi.Business.Master;
using ClaimDi.DataAccess.Object.API;
using System;
using System.Web;

namespace Claimdi.WCF.Consumer
{
    public class ILertU : Authorization, IILertU
    {
        public ILertU() {
            // Sets _authenStatus from the app_key and secret_key headers before either operation
            // checks it.
            Authorize();
        }

        public BaseResult<ILertUResponse> LertRoadSide(ILertURequest request)
        {
            BaseResult<ILertUResponse> returnResult = new BaseResult<ILertUResponse>();
            try
            {
                if (_authenStatus == true)
                {
                    ILertULogic iLertULogic = new ILertULogic();
                    // Roadside alerts go to AddILertULogRoadSide with the request alone.
                    returnResult = iLertULogic.AddILertULogRoadSide(request);
                }
                else
                {
                    returnResult.Unauthorized();
                }
            }
            catch (Exception ex)
            {
                returnResult.SystemError(ex);
            }

            return returnResult;
        }

        public BaseResult<ILertUResponse> LertCarAccident(ILertURequest request)
        {
            BaseResult<ILertUResponse> returnResult = new BaseResult<ILertUResponse>();
            try
            {
                if (_authenStatus == true)
                {
                    // A new Service instance is created per call and handed to the logic together
                    // with the request.
                    Service iLertUService = new Service();
                    ILertULogic iLertULogic = new ILertULogic();
                    returnResult = iLertULogic.AddILertULogAccident(request, iLertUService);
                }
                else
                {
                    returnResult.Unauthorized();
                }
            }
            catch (Exception ex)
            {
                returnResult.SystemError(ex);
            }
            return returnResult;
        }

    }
}
