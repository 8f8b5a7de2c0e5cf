/*
 * WCF REST contract for car records per account. Two GET routes read either the list or one car,
 * with ids taken from path segments. Two POST routes take JSON bodies to save or delete a car.
 * Every reply is a JSON BaseResult.
 */
using ClaimDi.DataAccess.Object.API;
using System;
using System.ServiceModel;
using System.ServiceModel.Web;

namespace Claimdi.WCF.Consumer
{
    [ServiceContract]
    public interface ICarInfo
    {

        /// <summary>
        /// The {acc_id} segment binds by name to the acc_id parameter, so a request without that
        /// segment matches no route.
        /// </summary>
        [OperationContract]
        [WebInvoke(Method = "GET", UriTemplate = "/cars/{acc_id}", ResponseFormat = WebMessageFormat.Json)]
        BaseResult<APICarsResponse> GetCars(string acc_id);

        [OperationContract]
        [WebInvoke(Method = "POST", UriTemplate = "/car", ResponseFormat = WebMessageFormat.Json, RequestFormat = WebMessageFormat.Json)]
        BaseResult<Boolean?> SaveCar(APICarInfoRequest request);

        [OperationContract]
        [WebInvoke(Method = "GET", UriTemplate = "/car/{acc_id}/{car_id}", ResponseFormat = WebMessageFormat.Json, RequestFormat = WebMessageFormat.Json)]
        BaseResult<APICarInfoResponse> GetCar(string acc_id, string car_id);

        [OperationContract]
        [WebInvoke(Method = "POST", UriTemplate = "/delete_car", ResponseFormat = WebMessageFormat.Json, RequestFormat = WebMessageFormat.Json)]
        BaseResult<Boolean?> DeleteCar(APIDeleteCarRequest request);

    }
}
