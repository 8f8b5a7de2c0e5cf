/*
 * Logs roadside and accident alerts in ILertULog and returns the generated log id. For an
 * accident, the supplied service first opens a case, and its case number is stored with the log.
 * Roadside alerts store no case number.
 */
using Claimdi.WCF.Consumer.com.melvilor.mtiilertu;
using ClaimDi.DataAccess.Logic.Master.DataAccess;
using ClaimDi.DataAccess.Object.API;
using System;

namespace ClaimDi.Business.Master
{
    public class ILertULogic : BaseLogic
    {
        public ILertULogic() : base("th")
        {
        }

        public BaseResult<ILertUResponse> AddILertULogRoadSide(ILertURequest request)
        {
            var ret = new BaseResult<ILertUResponse>();
            return IsInvalid(ret, request) ? ret : AddLog(ret, request, "ROADSIDE", null);
        }

        /// <summary>Logs an accident and sends it to MTI's iLertU service, whose case number is kept with the log.</summary>
        public BaseResult<ILertUResponse> AddILertULogAccident(ILertURequest request, Service service)
        {
            var ret = new BaseResult<ILertUResponse>();
            // The conditional evaluates AddCase only after validation passes, so an invalid
            // request never opens a case. If AddCase throws, no log row is written.
            return IsInvalid(ret, request) ? ret : AddLog(ret, request, "ACCIDENT", service.AddCase(request.AccId, request.Place, request.Description));
        }

        private static BaseResult<ILertUResponse> AddLog(BaseResult<ILertUResponse> ret, ILertURequest request, string lertType, string caseNo)
        {
            // RETURNING Id yields the generated key. Convert.ToInt64 accepts whatever numeric type
            // the scalar comes back as.
            long logId = Convert.ToInt64(Db.Scalar("INSERT INTO ILertULog (AccId, LertType, Place, Description, CaseNo, CreateDate) VALUES (@p0, @p1, @p2, @p3, @p4, @p5) RETURNING Id",
                request.AccId, lertType, request.Place, request.Description, caseNo, DateTime.Now));
            ret.Result = new ILertUResponse { LogId = logId, CaseNo = caseNo };
            return ret;
        }
    }
}
