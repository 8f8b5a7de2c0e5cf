/*
 * Handles account sign-up, sign-in by password or by a Facebook or Line id, profile reads and
 * edits, password change and reset, and device tokens, all through the Account, PasswordReset,
 * Device and SubscribeLog tables via Db. Most public methods first call IsInvalid, which returns
 * 405 when a required field is missing. Each method then either fills Result or calls Fail with a
 * status code and message. Passwords are stored as "salt:hash" strings from SaltedHash. IsPassword
 * also accepts the older unsalted hex digest and a pending reset password, and rewrites the stored
 * hash whenever one matches, so sign-in, ChangePassword and ForgotPassword all depend on that one
 * check.
 */
using ClaimDi.DataAccess.Logic.Master.DataAccess;
using ClaimDi.DataAccess.Object.API;
using System;
using System.Linq;
using System.Security.Cryptography;
using System.Text;
using System.Web;

namespace ClaimDi.Business
{
    public class AccountProfileLogic : BaseLogic
    {
        /// <summary>
        /// The column list that every profile read shares. It ends in a space so that a WHERE
        /// clause can be appended. It leaves out PasswordHash, so no hash is ever mapped into a
        /// response.
        /// </summary>
        private const string AccountFields = "SELECT AccId, Email, FirstName, LastName, Tel, ImageLink, App FROM Account ";
        private const string NotFound = "ไม่พบบัญชีผู้ใช้ (Account not found.)";
        private const string EmailTaken = "อีเมลนี้ถูกใช้แล้ว (This e-mail is already signed up.)";

        /// <summary>
        /// Fixes the language to "th", so BaseLogic.NameColumn gives "NameTh" for this logic.
        /// </summary>
        public AccountProfileLogic() : base("th")
        {
        }

        public BaseResult<APIAccountSignupResponse> SingUp(APIAccountSignupRequest request)
        {
            return SignUp(request, "ClaimDi");
        }

        public BaseResult<APIAccountSignupResponse> SingUpQuavemex(APIAccountSignupQuavemexRequest request)
        {
            return SignUp(request, "Fenrifen");
        }

        public BaseResult<APIAccountSignupResponse> SingUpCpy(APIAccountSignupCpyRequest request)
        {
            return SignUp(request, "Cpy");
        }

        /// <summary>
        /// Shared by the three sign-up routes, which differ only in the App value they store. The
        /// e-mail check does not filter on App, so an address signed up under "ClaimDi" also gets
        /// 409 under "Cpy". The new AccId is a fresh GUID string, and it is the only field
        /// returned.
        /// </summary>
        private BaseResult<APIAccountSignupResponse> SignUp(APIAccountSignupRequest request, string app)
        {
            var ret = new BaseResult<APIAccountSignupResponse>();
            if (IsInvalid(ret, request))
                return ret;
            if (FindByEmail(request.Email) != null)
                return ret.Fail("409", EmailTaken);
            string accId = Db.NewId();
            Db.Execute("INSERT INTO Account (AccId, Email, PasswordHash, FirstName, LastName, Tel, App, CreateDate) VALUES (@p0, @p1, @p2, @p3, @p4, @p5, @p6, @p7)",
                accId, request.Email, SaltedHash(request.Password), request.FirstName, request.LastName, request.Tel, app, DateTime.Now);
            ret.Result = new APIAccountSignupResponse { AccId = accId };
            return ret;
        }

        public BaseResult<APIAccountSigninResponse> SingIn(APIAccountSigninRequest request)
        {
            var ret = new BaseResult<APIAccountSigninResponse>();
            if (IsInvalid(ret, request))
                return ret;
            var account = FindByEmail(request.Email);
            // An unknown e-mail and a wrong password both leave Result null and give the same 401,
            // so the reply does not say which one failed. The profile is read again as
            // APIAccountSigninResponse, the type the result needs.
            ret.Result = account != null && IsPassword(request.Password, account.AccId) ? Db.First<APIAccountSigninResponse>(AccountFields + "WHERE AccId = @p0", account.AccId) : null;
            return ret.Result == null ? ret.Fail("401", "อีเมลหรือรหัสผ่านไม่ถูกต้อง (Wrong e-mail or password.)") : ret;
        }

        public BaseResult<APIAccountSigninResponse> SingInByFacebook(APIAccountSigninByFacebookRequest request)
        {
            var ret = new BaseResult<APIAccountSigninResponse>();
            return IsInvalid(ret, request) ? ret : SignInBy(ret, "FacebookId", request.FacebookId, request.Email, request.FirstName, request.LastName);
        }

        public BaseResult<APIAccountSigninResponse> SingInByLine(APIAccountSigninByLineRequest request)
        {
            var ret = new BaseResult<APIAccountSigninResponse>();
            return IsInvalid(ret, request) ? ret : SignInBy(ret, "LineId", request.LineId, request.Email, request.FirstName, request.LastName);
        }

        /// <summary>The account of a sign-in service's id, made on its first use.</summary>
        private static BaseResult<APIAccountSigninResponse> SignInBy(BaseResult<APIAccountSigninResponse> ret, string idColumn, string id, string email, string firstName, string lastName)
        {
            // idColumn is "FacebookId" or "LineId" from the two callers and is joined into the SQL
            // text, while the id itself is bound as a parameter. As a result, the same id string
            // under the two columns names two different accounts.
            string query = AccountFields + "WHERE " + idColumn + " = @p0";
            if (Db.First<APIAccountSigninResponse>(query, id) == null)
            {
                // A null e-mail, which the Facebook and Line requests allow, binds as DBNull, and
                // "Email = NULL" matches no row in SQL, so it never counts as taken. A known
                // e-mail gives 409 rather than linking the id to that account.
                if (FindByEmail(email) != null)
                    return ret.Fail("409", EmailTaken);
                // Accounts made by either service are stored with the literal App 'ClaimDi' and no
                // password.
                Db.Execute("INSERT INTO Account (AccId, " + idColumn + ", Email, FirstName, LastName, App, CreateDate) VALUES (@p0, @p1, @p2, @p3, @p4, 'ClaimDi', @p5)",
                    Db.NewId(), id, email, firstName, lastName, DateTime.Now);
            }
            // Read again after the insert, so the first call returns the same profile, with its
            // generated AccId, as later calls do.
            ret.Result = Db.First<APIAccountSigninResponse>(query, id);
            return ret;
        }

        public BaseResult<APIAccountInfoResponse> GetUserInfo(string accId)
        {
            var ret = new BaseResult<APIAccountInfoResponse>();
            ret.Result = Db.First<APIAccountInfoResponse>(AccountFields + "WHERE AccId = @p0", accId);
            return ret.Result == null ? ret.Fail("404", NotFound) : ret;
        }

        public BaseResult<bool?> SaveUserInfoForAPI(APIAccountInfo request)
        {
            var ret = new BaseResult<bool?>();
            if (IsInvalid(ret, request))
                return ret;
            // All three columns are overwritten with the request values, so a field left out of
            // the request is stored as NULL rather than kept. For example, posting only FirstName
            // and Tel clears LastName. An unknown AccId changes no row, and Done reports that as
            // 404.
            int rows = Db.Execute("UPDATE Account SET FirstName = @p1, LastName = @p2, Tel = @p3 WHERE AccId = @p0", request.AccId, request.FirstName, request.LastName, request.Tel);
            return Done(ret, rows, "404", NotFound);
        }

        public BaseResult<bool?> ChangePassword(APIAccountChangePasswordRequest request)
        {
            var ret = new BaseResult<bool?>();
            if (IsInvalid(ret, request))
                return ret;
            // IsPassword rewrites the old hash as a side effect before this update replaces it. A
            // wrong old password or an unknown AccId leaves rows at 0, which Done reports as 401.
            int rows = IsPassword(request.OldPassword, request.AccId) ? Db.Execute("UPDATE Account SET PasswordHash = @p1 WHERE AccId = @p0", request.AccId, SaltedHash(request.NewPassword)) : 0;
            return Done(ret, rows, "401", "รหัสผ่านเดิมไม่ถูกต้อง (Wrong old password.)");
        }

        public BaseResult<APIUploadImageProfileResponse> SaveUserImageAccountProfile(string accId, string imageLink)
        {
            var ret = new BaseResult<APIUploadImageProfileResponse>();
            // Neither argument is validated here. An update that touches zero rows means there is
            // no such account, and the method returns 404.
            if (Db.Execute("UPDATE Account SET ImageLink = @p1 WHERE AccId = @p0", accId, imageLink) == 0)
                return ret.Fail("404", NotFound);
            ret.Result = new APIUploadImageProfileResponse { ImageLink = imageLink };
            return ret;
        }

        public BaseResult<bool?> VerifyEmail(APIVerifyEmailRequest request, HttpContext context)
        {
            var ret = new BaseResult<bool?>();
            if (IsInvalid(ret, request))
                return ret;
            var account = FindByEmail(request.Email);
            if (account == null)
                return ret.Fail("404", NotFound);
            // Only the stored address of an existing account with that exact e-mail is mailed.
            // SendMail writes the message into the pickup folder.
            SendMail(account.Email, "ClaimDi: ยืนยันอีเมล (Verify your e-mail)",
                string.Format("เรียน {0} {1}\r\nอีเมล {2} นี้ได้ลงทะเบียนกับ ClaimDi แล้ว (This e-mail is signed up with ClaimDi.)", account.FirstName, account.LastName, account.Email));
            ret.Result = true;
            return ret;
        }

        public BaseResult<bool?> ForgotPassword(APIForgotPasswordRequest request, HttpContext context)
        {
            var ret = new BaseResult<bool?>();
            if (IsInvalid(ret, request))
                return ret;
            var account = FindByEmail(request.Email);
            if (account == null)
                return ret.Fail("404", NotFound);
            // The "N" format gives 32 lowercase hex digits, so the new password is the first 8 of
            // them.
            string password = Guid.NewGuid().ToString("N").Substring(0, 8);
            // The reset password goes to PasswordReset, not to Account, so the old password keeps
            // working until one of the two is used. At that point IsPassword copies the matching
            // one into Account and removes the reset row.
            Db.Execute("INSERT OR REPLACE INTO PasswordReset (AccId, PasswordHash) VALUES (@p0, @p1)", account.AccId, SaltedHash(password));
            // The password ends the body, after ": ", which is where the reset test reads it back
            // from.
            SendMail(account.Email, "ClaimDi: รหัสผ่านใหม่ (Your new password)",
                string.Format("เรียน {0} {1}\r\nรหัสผ่านใหม่ของคุณ (Your new password): {2}", account.FirstName, account.LastName, password));
            ret.Result = true;
            return ret;
        }

        public BaseResult<string> Subscribe(APIDevice request)
        {
            var ret = new BaseResult<string>();
            if (IsInvalid(ret, request))
                return ret;
            // INSERT OR REPLACE makes SQLite delete any row that clashes with a unique key of
            // Device before inserting, so repeating a subscribe does not fail on that key.
            Db.Execute("INSERT OR REPLACE INTO Device (AccId, Token, DeviceType) VALUES (@p0, @p1, @p2)", request.AccId, request.Token, request.DeviceType);
            ret.Result = request.Token;
            return ret;
        }

        public BaseResult<string> SubscribeLog(APIDevice request)
        {
            var ret = new BaseResult<string>();
            if (IsInvalid(ret, request))
                return ret;
            // RETURNING Id makes the insert yield the new row's Id as a scalar, which is returned
            // as a string. Unlike Subscribe, every call adds a row.
            ret.Result = Convert.ToString(Db.Scalar("INSERT INTO SubscribeLog (AccId, Token, DeviceType, LogDate) VALUES (@p0, @p1, @p2, @p3) RETURNING Id",
                request.AccId, request.Token, request.DeviceType, DateTime.Now));
            return ret;
        }

        public BaseResult<bool?> SignOutByToken(string accId, string token)
        {
            var ret = new BaseResult<bool?>();
            // Both AccId and token must match. Signing out a second time gives 404 because no row
            // is left.
            int rows = Db.Execute("DELETE FROM Device WHERE AccId = @p0 AND Token = @p1", accId, token);
            return Done(ret, rows, "404", "ไม่พบอุปกรณ์ (Device not found.)");
        }

        private static APIAccountInfoResponse FindByEmail(string email)
        {
            // Exact match on the stored e-mail; returns null when there is none.
            return Db.First<APIAccountInfoResponse>(AccountFields + "WHERE Email = @p0", email);
        }

        /// <summary>Whether the password is the account's, or the one that forgot password mailed last; either is then its password, hashed anew.</summary>
        private static bool IsPassword(string password, string accId)
        {
            // Account is checked before PasswordReset, so the account's own password wins when
            // both would match.
            foreach (string table in new[] { "Account", "PasswordReset" })
            {
                // Two parts split by ':' mean a SaltedHash value; one part means the older hex
                // digest.
                string[] hash = Convert.ToString(Db.Scalar("SELECT PasswordHash FROM " + table + " WHERE AccId = @p0", accId)).Split(':');
                // For the salted form, the stored salt is decoded and the password is hashed again
                // with it. Because SaltedHash puts the same salt back in front, the whole
                // "salt:hash" string can be compared with the stored one.
                if (hash.Length == 2 ? SaltedHash(password, Convert.FromBase64String(hash[0])) == string.Join(":", hash) : hash[0] == Hash(password))
                {
                    // On any match, the account gets a fresh salt and hash. This upgrades an
                    // unsalted digest and turns a mailed reset password into the account's
                    // password, and the reset row is deleted in the same batch.
                    Db.Execute("UPDATE Account SET PasswordHash = @p1 WHERE AccId = @p0; DELETE FROM PasswordReset WHERE AccId = @p0", accId, SaltedHash(password));
                    return true;
                }
            }
            return false;
        }

        /// <summary>A salted PBKDF2 (SHA-256) hash, "salt:hash" in Base64, with a new salt when none is given.</summary>
        private static string SaltedHash(string password, byte[] salt = null)
        {
            if (salt == null)
            {
                // 16 random bytes, drawn anew whenever no salt is passed, so the same password
                // gives a different stored string on each call.
                salt = new byte[16];
                using (var random = RandomNumberGenerator.Create())
                {
                    random.GetBytes(salt);
                }
            }
            // 10000 iterations with a 32-byte output. In Base64 the salt takes 24 characters and
            // the hash 44, joined by ':'.
            using (var pbkdf2 = new Rfc2898DeriveBytes(password, salt, 10000, HashAlgorithmName.SHA256))
            {
                return Convert.ToBase64String(salt) + ":" + Convert.ToBase64String(pbkdf2.GetBytes(32));
            }
        }

        /// <summary>The unsalted SHA-256 that earlier passwords were stored as.</summary>
        private static string Hash(string password)
        {
            using (var sha = SHA256.Create())
            {
                // Lowercase hex, two characters per byte, 64 in all. IsPassword compares one-part
                // stored values against this form.
                return string.Concat(sha.ComputeHash(Encoding.UTF8.GetBytes(password)).Select(b => b.ToString("x2")));
            }
        }
    }
}
