/*
 * Serves lookup tables as id plus Thai and English names, ordered by id: all four together for a
 * sync, or car types alone, optionally narrowed to one id.
 */
using ClaimDi.DataAccess.Entity;
using ClaimDi.DataAccess.Logic.Master.DataAccess;
using ClaimDi.DataAccess.Object.API;
using System.Collections.Generic;

namespace ClaimDi.Business.Master
{
    public class MasterDataLogic
    {
        public SyncMasterDataResponse GetMasterData(SyncMasterDataRequest request)
        {
            return new SyncMasterDataResponse
            {
                CarTypes = GetItems("CarType"),
                Provinces = GetItems("Province"),
                Insurers = GetItems("Insurer"),
                PictureTypes = GetItems("PictureType"),
            };
        }

        private static List<MasterItem> GetItems(string table)
        {
            // The table name is concatenated into the SQL. Its only callers pass fixed table
            // names.
            return Db.Query<MasterItem>("SELECT Id, NameTh, NameEn FROM " + table + " ORDER BY Id");
        }
    }

    public class CarTypeLogic
    {
        public List<CarType> GetCarTypes(string carTypeId)
        {
            // A null carTypeId makes the first test true, so all car types are returned. A value
            // returns just that type.
            return Db.Query<CarType>("SELECT Id, NameTh, NameEn FROM CarType WHERE @p0 IS NULL OR Id = @p0 ORDER BY Id", carTypeId);
        }
    }
}
