/*
 * Each token is a RequestK4KLog row that moves from OPEN to MATCHED to ACCEPTED, or to CANCELLED.
 * Matching links two open tokens to each other through MatchTokenId. Accepting sets IsAccept on
 * one side, and when the second side accepts, both sides get a K4K task from the base class's
 * AddTask plus an insurer notice. Clearing resets both accept flags, and cancelling sends a
 * matched partner back to OPEN. Results are re-read from the table after each change, so callers
 * see the stored state.
 */
using Anywhere2Go.Library;
using ClaimDi.Business.Master;
using ClaimDi.DataAccess.Entity;
using ClaimDi.DataAccess.Logic.Master.DataAccess;
using ClaimDi.DataAccess.Object.API;
using System;
using System.Linq;
using System.Web;

namespace ClaimDi.Business
{
    /// <summary>
    /// Knock for knock: each driver opens a request (a token) for a car, the two tokens are matched,
    /// and when both sides have accepted each gets a K4K task and its insurer a notice.
    /// </summary>
    public class RequestK4KLogLogic : TaskConsumerLogic
    {
        public const string K4K = "K4K";
        /// <summary>
        /// CANCELLED appears only as a literal in CancelToken.
        /// </summary>
        private const string Open = "OPEN", Matched = "MATCHED", Accepted = "ACCEPTED";
        private const string TokenNotFound = "ไม่พบ Token (Token not found.)";
        private const string NotMatched = "Token ยังไม่ได้จับคู่ (The tokens are not matched.)";

        public RequestK4KLogLogic(string language) : base(language)
        {
        }

        private static APITaskK4KMatchingResponse GetToken(string tokenId)
        {
            return Db.First<APITaskK4KMatchingResponse>("SELECT * FROM RequestK4KLog WHERE TokenId = @p0", tokenId);
        }

        private static BaseResult<APITaskK4KMatchingResponse> TokenResult(APITaskK4KMatchingResponse token)
        {
            var ret = new BaseResult<APITaskK4KMatchingResponse> { Result = token };
            // A missing token gives 404 with a null result.
            return token == null ? ret.Fail("404", TokenNotFound) : ret;
        }

        public BaseResult<APITaskK4KResponse> SaveRequestK4KLogForAPI(APITaskK4KRequest request)
        {
            var ret = new BaseResult<APITaskK4KResponse>();
            if (IsInvalid(ret, request))
                return ret;
            // The car must belong to the requesting account, because GetCar filters by both ids.
            if (new CarInfoLogic(_language).GetCar(request.AccId, request.CarId) == null)
                return ret.Fail("404", "ไม่พบรถ (Car not found.)");
            string tokenId = Db.NewId();
            // A new token starts OPEN and not accepted. Nothing here stops an account from opening
            // several tokens; the "latest" read returns the newest.
            Db.Execute("INSERT INTO RequestK4KLog (TokenId, AccId, CarId, Status, IsAccept, CreateDate) VALUES (@p0, @p1, @p2, @p3, 0, @p4)",
                tokenId, request.AccId, request.CarId, Open, DateTime.Now);
            ret.Result = new APITaskK4KResponse { TokenId = tokenId };
            return ret;
        }

        public BaseResult<APITaskK4KMatchingResponse> UpdateMatching(APITaskK4KMatchingRequest request)
        {
            var ret = new BaseResult<APITaskK4KMatchingResponse>();
            if (IsInvalid(ret, request))
                return ret;
            var token = GetToken(request.TokenId);
            var match = GetToken(request.MatchTokenId);
            if (token == null || match == null)
                return ret.Fail("404", TokenNotFound);
            // Both tokens must still be OPEN and must differ. A token already matched, or one
            // paired with itself, gets 409.
            if (token.Status != Open || match.Status != Open || token.TokenId == match.TokenId)
                return ret.Fail("409", "Token นี้จับคู่ไม่ได้ (The tokens are not open for matching.)");
            // One statement pairs both rows. For tokens A and B, row A gets MatchTokenId B and row
            // B gets A through the CASE, and both become MATCHED.
            Db.Execute("UPDATE RequestK4KLog SET Status = @p2, MatchTokenId = CASE TokenId WHEN @p0 THEN @p1 ELSE @p0 END WHERE TokenId IN (@p0, @p1)",
                token.TokenId, match.TokenId, Matched);
            return TokenResult(GetToken(token.TokenId));
        }

        public BaseResult<APITaskK4KMatchingResponse> GetK4KMachingForAPI(string tokenId)
        {
            return TokenResult(GetToken(tokenId));
        }

        public BaseResult<APITaskK4KMatchingResponse> GetK4KMachingLatestForAPI(APIK4KMatchingLatestRequest request)
        {
            var ret = new BaseResult<APITaskK4KMatchingResponse>();
            if (IsInvalid(ret, request))
                return ret;
            // Newest by CreateDate; rowid breaks ties between tokens created at the same moment.
            return TokenResult(Db.First<APITaskK4KMatchingResponse>("SELECT * FROM RequestK4KLog WHERE AccId = @p0 ORDER BY CreateDate DESC, rowid DESC LIMIT 1", request.AccId));
        }

        /// <summary>Whether the car's policy has that number and insurer and has not ended, and why not.</summary>
        public BaseResult<K4KResult> ValidatePolicy(APIValidatePolicyRequest request)
        {
            var ret = new BaseResult<K4KResult>();
            if (IsInvalid(ret, request))
                return ret;
            // The car is looked up by id only, not by account.
            var car = Db.First<APICarInfoRequest>("SELECT * FROM Car WHERE CarId = @p0", request.CarId);
            // Checks run in order and the first failure gives the reason. The end date is first
            // parsed with Db.DateFormat; if that fails, it is parsed as a bare date plus one day,
            // so a policy ending on a day stays valid until midnight after it. If neither parse
            // works, the lifted comparison with null is false, and the policy counts as ended.
            string reason = car == null ? "ไม่พบรถ (Car not found.)"
                : car.PolicyNo != request.PolicyNo ? "เลขกรมธรรม์ไม่ตรงกัน (The policy number does not match.)"
                : car.InsurerId != request.InsurerId ? "บริษัทประกันไม่ตรงกัน (The insurer does not match.)"
                : !((DateExtension.ConvertStringToDateTime(car.PolicyEndDate, Db.DateFormat) ?? DateExtension.ConvertStringToDateTime(car.PolicyEndDate, "yyyy-MM-dd")?.AddDays(1)) >= DateTime.Now) ? "กรมธรรม์หมดอายุ (The policy has ended.)"
                : null;
            ret.Result = new K4KResult { IsValid = reason == null, Reason = reason };
            return ret;
        }

        public BaseResult<APIUpdateK4KAcceptResponse> UpdateK4KAccept(APITaskUpdateK4KAcceptRequest request, HttpContext context)
        {
            var ret = new BaseResult<APIUpdateK4KAcceptResponse>();
            if (IsInvalid(ret, request))
                return ret;
            var token = GetToken(request.TokenId);
            if (token == null)
                return ret.Fail("404", TokenNotFound);
            // MatchTokenId is null for an unmatched token, so match may be null. Then
            // match?.Status is null and the result is 409. A token already ACCEPTED also fails
            // here, so a repeated accept cannot create tasks twice.
            var match = GetToken(token.MatchTokenId);
            if (token.Status != Matched || match?.Status != Matched)
                return ret.Fail("409", NotMatched);
            // match was read before this update, so its flag reflects only the partner's earlier
            // accept. Whoever accepts second triggers task creation.
            Db.Execute("UPDATE RequestK4KLog SET IsAccept = 1 WHERE TokenId = @p0", token.TokenId);
            if (match.IsAccept)
            {
                // Each side gets its own task, owned by its account and linked back through
                // OwnerTokenId. A missing car yields a task with empty vehicle fields. The token
                // then becomes ACCEPTED with its task id, and an empty code makes the notice
                // generate a new one.
                foreach (var side in new[] { token, match })
                {
                    var car = Db.First<APICarInfoRequest>("SELECT * FROM Car WHERE CarId = @p0", side.CarId) ?? new APICarInfoRequest();
                    string taskId = AddTask(new Task
                    {
                        TaskTypeId = K4K, AccId = side.AccId, OwnerTokenId = side.TokenId, CarRegis = car.CarRegis, ProvinceId = car.ProvinceId, Brand = car.Brand,
                        Model = car.Model, CarTypeId = car.CarTypeId, PolicyNo = car.PolicyNo, InsurerId = car.InsurerId,
                    });
                    Db.Execute("UPDATE RequestK4KLog SET Status = @p1, TaskId = @p2 WHERE TokenId = @p0", side.TokenId, Accepted, taskId);
                    SendInsuranceNoticeAndSaveNoticeCodeNoticeDate(taskId, "");
                }
            }
            // The caller waiting for the partner sees MATCHED with no task id. The second acceptor
            // sees ACCEPTED with its task id.
            return AcceptResult(ret, token.TokenId);
        }

        private static BaseResult<APIUpdateK4KAcceptResponse> AcceptResult(BaseResult<APIUpdateK4KAcceptResponse> ret, string tokenId)
        {
            var token = GetToken(tokenId);
            // The token is re-read to pick up the status and task id written above. Both callers
            // have just confirmed that it exists.
            ret.Result = new APIUpdateK4KAcceptResponse { TokenId = token.TokenId, Status = token.Status, TaskId = token.TaskId };
            return ret;
        }

        public BaseResult<APIUpdateK4KAcceptResponse> ClearActionToken(APIClearActionTokenRequest request)
        {
            var ret = new BaseResult<APIUpdateK4KAcceptResponse>();
            if (IsInvalid(ret, request))
                return ret;
            var token = GetToken(request.TokenId);
            if (token == null)
                return ret.Fail("404", TokenNotFound);
            if (token.Status != Matched)
                return ret.Fail("409", NotMatched);
            // Both flags reset while the status stays MATCHED, so both sides must accept again.
            Db.Execute("UPDATE RequestK4KLog SET IsAccept = 0 WHERE TokenId IN (@p0, @p1)", token.TokenId, token.MatchTokenId);
            return AcceptResult(ret, token.TokenId);
        }

        public BaseResult<bool?> CancelToken(APICancelTokenRequest request)
        {
            var ret = new BaseResult<bool?>();
            if (IsInvalid(ret, request))
                return ret;
            // Only an OPEN or MATCHED token can be cancelled, and the row count from this
            // statement alone decides the 404.
            int rows = Db.Execute("UPDATE RequestK4KLog SET Status = 'CANCELLED' WHERE TokenId = @p0 AND Status IN (@p1, @p2)", request.TokenId, Open, Matched);
            // A partner still MATCHED to this token goes back to OPEN with its link and accept
            // flag cleared, so it can be matched again.
            Db.Execute("UPDATE RequestK4KLog SET Status = @p1, MatchTokenId = NULL, IsAccept = 0 WHERE MatchTokenId = @p0 AND Status = @p2", request.TokenId, Open, Matched);
            return Done(ret, rows, "404", "ไม่พบ Token ที่ยกเลิกได้ (No token that can be cancelled.)");
        }

        public BaseResult<APITaskK4KInfoResponse> GetTaskByOwnerTokenId(string ownerTokenId)
        {
            return GetTaskDetail<APITaskK4KInfoResponse>("t.OwnerTokenId = @p0", ownerTokenId);
        }

        /// <summary>A K4K task of the account, with the task of the other side.</summary>
        public BaseResult<APITaskK4KDetailResponse> GetTaskK4KDetail(string accId, string taskId)
        {
            var ret = GetTaskDetail<APITaskK4KDetailResponse>("t.AccId = @p0 AND t.TaskId = @p1 AND t.TaskTypeId = @p2", accId, taskId, K4K);
            if (ret.Result != null)
                ret.Result.MatchTask = FindTasks<APITaskDetail>("t.OwnerTokenId = @p0", GetToken(ret.Result.OwnerTokenId)?.MatchTokenId).FirstOrDefault();
            return ret;
        }

        /// <summary>Mails the task's insurer its notice, and saves the notice code (a new one when none is given) and date on the task.</summary>
        public void SendInsuranceNoticeAndSaveNoticeCodeNoticeDate(string taskId, string noticeCode)
        {
            var task = GetTaskById(taskId);
            if (task == null)
                return;
            // A generated code is "K4K-" plus the first 8 hex digits of a new GUID in upper case,
            // such as "K4K-3F2A9C1B".
            string code = string.IsNullOrEmpty(noticeCode) ? "K4K-" + Guid.NewGuid().ToString("N").Substring(0, 8).ToUpper() : noticeCode;
            // The as cast gives null when the insurer has no row or no text email, and then no
            // mail is sent.
            string email = Db.Scalar("SELECT Email FROM Insurer WHERE Id = @p0", task.InsurerId) as string;
            if (!string.IsNullOrEmpty(email))
            {
                SendMail(email, "ClaimDi K4K notice " + code, string.Format("Notice: {0}\r\nTask: {1}\r\nAccount: {2}\r\nRegistration: {3}\r\nPolicy: {4}\r\nDate: {5}",
                    code, task.TaskId, task.AccId, task.CarRegis, task.PolicyNo, DateTime.Now.ToString(Db.DateFormat)));
            }
            // The code and date are saved even when no mail went out, and they replace any earlier
            // notice on the task.
            Db.Execute("UPDATE Task SET NoticeCode = @p1, NoticeDate = @p2 WHERE TaskId = @p0", taskId, code, DateTime.Now);
        }
    }
}
