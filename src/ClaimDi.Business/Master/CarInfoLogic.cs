/*
 * Reads, saves and deletes an account's cars. Every read, update and delete filters by both
 * account and car id. Reads share one SELECT that adds province, car type and insurer names in the
 * logic's language. Writes validate the request first, then turn "no row changed" into a 404.
 */
using ClaimDi.DataAccess.Logic.Master.DataAccess;
using ClaimDi.DataAccess.Object.API;

namespace ClaimDi.Business.Master
{
    public class CarInfoLogic : BaseLogic
    {
        private const string NotFound = "ไม่พบรถ (Car not found.)";

        public CarInfoLogic(string language) : base(language)
        {
        }

        /// <summary>
        /// The LEFT JOINs keep a car whose lookup ids match nothing, with null names. The trailing
        /// space lets a WHERE clause be appended directly.
        /// </summary>
        private string CarQuery => string.Format("SELECT c.*, p.{0} AS ProvinceName, t.{0} AS CarTypeName, i.{0} AS InsurerName FROM Car c " +
            "LEFT JOIN Province p ON p.Id = c.ProvinceId LEFT JOIN CarType t ON t.Id = c.CarTypeId LEFT JOIN Insurer i ON i.Id = c.InsurerId ", NameColumn);

        public APICarInfoResponse GetCar(string accId, string carId)
        {
            return Db.First<APICarInfoResponse>(CarQuery + "WHERE c.AccId = @p0 AND c.CarId = @p1", accId, carId);
        }

        public BaseResult<APICarsResponse> GetCarsByAccId(string accId)
        {
            var ret = new BaseResult<APICarsResponse>();
            ret.Result = new APICarsResponse { Cars = Db.Query<APICarInfoResponse>(CarQuery + "WHERE c.AccId = @p0 ORDER BY c.CarRegis", accId) };
            return ret;
        }

        public BaseResult<APICarInfoResponse> GetCarById(string accId, string carId)
        {
            var ret = new BaseResult<APICarInfoResponse>();
            ret.Result = GetCar(accId, carId);
            // A null from GetCar means no car of that id for that account.
            return ret.Result == null ? ret.Fail("404", NotFound) : ret;
        }

        public BaseResult<bool?> SaveCar(APICarInfoRequest request)
        {
            var ret = new BaseResult<bool?>();
            if (IsInvalid(ret, request))
                return ret;
            // A null or empty CarId means insert. Both statements bind the same argument list, @p0
            // AccId through @p9 CarId. On insert, @p9 is a new id, and that id is not returned to
            // the caller.
            bool isNew = string.IsNullOrEmpty(request.CarId);
            string sql = isNew
                ? "INSERT INTO Car (AccId, CarRegis, ProvinceId, Brand, Model, CarTypeId, PolicyNo, InsurerId, PolicyEndDate, CarId) VALUES (@p0, @p1, @p2, @p3, @p4, @p5, @p6, @p7, @p8, @p9)"
                : "UPDATE Car SET CarRegis = @p1, ProvinceId = @p2, Brand = @p3, Model = @p4, CarTypeId = @p5, PolicyNo = @p6, InsurerId = @p7, PolicyEndDate = @p8 WHERE AccId = @p0 AND CarId = @p9";
            int rows = Db.Execute(sql, request.AccId, request.CarRegis, request.ProvinceId, request.Brand, request.Model, request.CarTypeId,
                request.PolicyNo, request.InsurerId, request.PolicyEndDate, isNew ? Db.NewId() : request.CarId);
            // An update that names another account's car or an unknown id changes no row and
            // reports 404.
            return Done(ret, rows, "404", NotFound);
        }

        public BaseResult<bool?> DeleteCar(APIDeleteCarRequest request)
        {
            var ret = new BaseResult<bool?>();
            if (IsInvalid(ret, request))
                return ret;
            return Done(ret, Db.Execute("DELETE FROM Car WHERE AccId = @p0 AND CarId = @p1", request.AccId, request.CarId), "404", NotFound);
        }
    }
}
