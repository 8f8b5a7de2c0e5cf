/*
 * Checks for the k4k profile route whether a car belongs to an account. CarInfoLogic.GetCar looks
 * the car up by both ids, IsValid is true exactly when it returns a car, and that car is returned
 * too. Missing required fields give 405.
 */
using ClaimDi.Business.Master;
using ClaimDi.DataAccess.Object.API;

namespace ClaimDi.Business
{
    public class MTIIntergrationLogic : BaseLogic
    {
        public MTIIntergrationLogic() : base("th")
        {
        }

        /// <summary>Whether the account and the car belong together, with the car.</summary>
        public BaseResult<APIAccountProfileIdAndCarIdResponse> ValidateK4KProfile(APIAccountProfileIdAndCarIdRequest request)
        {
            var ret = new BaseResult<APIAccountProfileIdAndCarIdResponse>();
            if (IsInvalid(ret, request))
                return ret;
            var car = new CarInfoLogic(_language).GetCar(request.AccId, request.CarId);
            ret.Result = new APIAccountProfileIdAndCarIdResponse { IsValid = car != null, Car = car };
            return ret;
        }
    }
}
