/*
 * Serves a user's cars over WCF: list, single car, save and delete. Each operation delegates to a
 * new CarInfoLogic and returns its BaseResult. The constructor runs Authorize and then
 * GetLanguageCode, so both inherited fields are set from the request headers before any method
 * checks them. GetCars and GetCar pass the header language to CarInfoLogic, while SaveCar and
 * DeleteCar always pass "th". Exceptions become SystemError results, and a false flag yields
 * Unauthorized without calling the logic.
 */
using ClaimDi.DataAccess.Object.API;
using ClaimDi.Business.Master;

using System;
using System.Web;

namespace Claimdi.WCF.Consumer
{
    public class CarInfo : Authorization, ICarInfo
    {
        /// <summary>
        /// Must run both calls here, because every operation reads _authenStatus and the read
        /// operations read _language.
        /// </summary>
        public CarInfo()
        {
            Authorize();
            GetLanguageCode();
        }

        public BaseResult<APICarsResponse> GetCars(string accId)
        {
            BaseResult<APICarsResponse> returnResult = new BaseResult<APICarsResponse>();

            try
            {
                if (_authenStatus == true)
                {
                    // _language is "TH" unless the request's language header supplied another
                    // value.
                    CarInfoLogic carInfoLogic = new CarInfoLogic(_language);
                    returnResult = carInfoLogic.GetCarsByAccId(accId);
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

        public BaseResult<APICarInfoResponse> GetCar(string accId, string carId) 
        {
            BaseResult<APICarInfoResponse> returnResult = new BaseResult<APICarInfoResponse>();

            try
            {
                if (_authenStatus == true)
                {
                    CarInfoLogic carInfoLogic = new CarInfoLogic(_language);
                    // Both accId and carId are handed to the logic, which receives the account as
                    // well as the car.
                    returnResult = carInfoLogic.GetCarById(accId, carId);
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

        public BaseResult<bool?> SaveCar(APICarInfoRequest request) 
        {
            BaseResult<bool?> returnResult = new BaseResult<bool?>();

            try
            {
                if (_authenStatus == true)
                {
                    // The language is fixed at lowercase "th" whatever the header says, which
                    // differs in case from the "TH" default.
                    CarInfoLogic carInfoLogic = new CarInfoLogic("th");
                    returnResult = carInfoLogic.SaveCar(request);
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

        public BaseResult<bool?> DeleteCar(APIDeleteCarRequest request) 
        {
            BaseResult<bool?> returnResult = new BaseResult<bool?>();

            try
            {
                if (_authenStatus == true)
                {
                    // Like SaveCar, ignores the request language and passes "th".
                    CarInfoLogic carInfoLogic = new CarInfoLogic("th");
                    returnResult = carInfoLogic.DeleteCar(request);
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
