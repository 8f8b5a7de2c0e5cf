/*
 * Issues an API token from credentials read from the current HTTP request's headers. The
 * credentials are first checked by data annotations on an APIToken. Only if that check passes are
 * they sent to AuthenToken.GetToken, whose status, message and token string are copied into the
 * response.
 */
using Anywhere2Go.Library;
using ClaimDi.DataAccess;
using ClaimDi.DataAccess.Object.API;
using System.Web;
using System.Collections.Specialized;
using ClaimDi.Business;

namespace Claimdi.WCF.Consumer
{
    public class Authentication : IAuthentication
    {
        public BaseResult<APITokenResponse> Token()
        {
            AuthenToken token = new AuthenToken();
            HttpContext context = HttpContext.Current;
            // A header that is absent yields null here, which the annotation check then judges.
            NameValueCollection header = context.Request.Headers;
            string userKey = header.Get("user_key");
            string appKey = header.Get("app_key");
            string password = header.Get("password");

            APIToken iToken = new APIToken()
            {
                user_key = userKey,
                app_key = appKey,
                password = password,
            };
            BaseResult<APITokenResponse> returnResult = new BaseResult<APITokenResponse>();

            EntityValidationResult entityValidation = DataAnnotation.ValidateEntity(iToken);
            // On a validation failure the response carries status "405" and the validation
            // message, and Result is never assigned.
            if (entityValidation.HasError == true)
            {
                returnResult.StatusCode = "405";
                returnResult.Message = entityValidation.HasErrorMessage;
            }
            else
            {
                BaseResult<string> tokenResult = token.GetToken(userKey, appKey, password);

                // Result must be created before the token string can be stored in it. Status and
                // message pass through exactly as GetToken returns them.
                returnResult.Result = new APITokenResponse();
                returnResult.StatusCode = tokenResult.StatusCode;
                returnResult.Message = tokenResult.Message;
                returnResult.Result.token = tokenResult.Result;
            }
            return returnResult;
        }
    }
}
