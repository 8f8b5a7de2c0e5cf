/*
 * Lets a bike account claim a task by scanning a QR code whose value is the task id, then lists or
 * reads the claimed tasks. Reads go through the base class's task search, filtered on BikeAccId.
 */
using ClaimDi.DataAccess.Logic.Master.DataAccess;
using ClaimDi.DataAccess.Object.API;

namespace ClaimDi.Business.Master
{
    public class TaskBikeLogic : TaskConsumerLogic
    {
        public TaskBikeLogic(string language) : base(language)
        {
        }

        /// <summary>Links the task whose id the QR code carries to the account, and adds its vehicle to the account's cars.</summary>
        public BaseResult<bool?> ScanTaskQRCodeAndAddCar(APIScanTaskQRCodeRequest request)
        {
            var ret = new BaseResult<bool?>();
            if (IsInvalid(ret, request))
                return ret;
            // Zero rows means no task with that id. The method returns 404 before any car is
            // copied. A later scan by another account overwrites BikeAccId.
            if (Db.Execute("UPDATE Task SET BikeAccId = @p0 WHERE TaskId = @p1", request.AccId, request.QRCode) == 0)
                return ret.Fail("404", NotFound);
            // INSERT…SELECT copies the vehicle fields from the task into a new car. It adds
            // nothing when the task's registration is empty or null, or when the account already
            // has a car with that registration, so rescanning creates no duplicates. The result is
            // true either way.
            Db.Execute("INSERT INTO Car (CarId, AccId, CarRegis, ProvinceId, Brand, Model, CarTypeId, PolicyNo, InsurerId) " +
                "SELECT @p0, @p1, CarRegis, ProvinceId, Brand, Model, CarTypeId, PolicyNo, InsurerId FROM Task t WHERE TaskId = @p2 " +
                "AND t.CarRegis <> '' AND NOT EXISTS (SELECT 1 FROM Car c WHERE c.AccId = @p1 AND c.CarRegis = t.CarRegis)", Db.NewId(), request.AccId, request.QRCode);
            ret.Result = true;
            return ret;
        }

        public BaseResult<APITaskBikeListResponse> GetTasks(string accId)
        {
            var ret = new BaseResult<APITaskBikeListResponse>();
            ret.Result = new APITaskBikeListResponse { Tasks = FindTasks<APITaskBikeInfoResponse>("t.BikeAccId = @p0", accId) };
            return ret;
        }

        public BaseResult<APITaskBikeInfoResponse> GetTask(string accId, string taskId)
        {
            return GetTaskDetail<APITaskBikeInfoResponse>("t.BikeAccId = @p0 AND t.TaskId = @p1", accId, taskId);
        }
    }
}
