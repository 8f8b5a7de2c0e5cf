/*
 * Exposes account operations as a WCF service: signup, signin (password, Facebook, Line), profile
 * read and save, password change and reset, email verification, profile picture upload, device
 * subscription and sign-out. Each method builds a new AccountProfileLogic and returns its
 * BaseResult. Every method first checks the _authenStatus flag inherited from Authorization, and
 * when it is false returns the result marked Unauthorized without calling the logic. Most methods
 * wrap the work in a try/catch that turns any exception into a SystemError result; Subscribe and
 * SignOut do not. UploadImage is the one method with its own steps: it reads the multipart
 * request, stores the JPEG, then saves the returned link.
 */
using Anywhere2Go.Library;
using Anywhere2Go.Library.Image;
using Anywhere2Go.Library.Upload;
using System;
using System.IO;
using System.Web;
using ClaimDi.DataAccess;
using ClaimDi.DataAccess.Entity;
using ClaimDi.DataAccess.Object.API;
using System.ServiceModel.Activation;
using ClaimDi.Business;
using ClaimDi.Business.Master;

namespace Claimdi.WCF.Consumer
{
    /// <summary>
    /// Required compatibility mode is what makes HttpContext.Current available inside these
    /// operations; UploadImage, VerifyEmail and ForgotPassword all read it.
    /// </summary>
    [AspNetCompatibilityRequirements(RequirementsMode = AspNetCompatibilityRequirementsMode.Required)]
    public class Account : Authorization, IAccount
    {
        /// <summary>
        /// Registers a new account through AccountProfileLogic.SingUp and returns whatever result
        /// that logic builds.
        /// </summary>
        public BaseResult<APIAccountSignupResponse> Signup(APIAccountSignupRequest request)
        {
            // Created up front so the unauthorized and exception paths have an object to mark; on
            // success it is replaced wholesale by the logic's own result.
            BaseResult<APIAccountSignupResponse> returnResult = new BaseResult<APIAccountSignupResponse>();

            try
            {
                if (_authenStatus == true)
                {
                    AccountProfileLogic accountProfileLogic = new AccountProfileLogic();
                    returnResult = accountProfileLogic.SingUp(request);
                }
                else
                {
                    returnResult.Unauthorized();
                }
            }
            catch(Exception ex)
            {
                // Any exception from the logic is reported through the same result object rather
                // than escaping as a service fault.
                returnResult.SystemError(ex);
            }

            return returnResult;
        }

        public BaseResult<APIAccountSigninResponse> Signin(APIAccountSigninRequest request)
        {
            BaseResult<APIAccountSigninResponse> returnResult = new BaseResult<APIAccountSigninResponse>();

            try
            {
                if (_authenStatus == true)
                {
                    AccountProfileLogic accountProfileLogic = new AccountProfileLogic();
                    returnResult = accountProfileLogic.SingIn(request);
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

        /// <summary>
        /// Returns the same APIAccountSigninResponse shape as the password signin, so clients can
        /// handle both the same way.
        /// </summary>
        public BaseResult<APIAccountSigninResponse> SigninByFacebook(APIAccountSigninByFacebookRequest request)
        {
            BaseResult<APIAccountSigninResponse> returnResult = new BaseResult<APIAccountSigninResponse>();

            try
            {
                if (_authenStatus == true)
                {
                    AccountProfileLogic accountProfileLogic = new AccountProfileLogic();
                    returnResult = accountProfileLogic.SingInByFacebook(request);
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

        /// <summary>
        /// Same flow as SigninByFacebook, but the request is handed to SingInByLine.
        /// </summary>
        public BaseResult<APIAccountSigninResponse> SigninByLine(APIAccountSigninByLineRequest request)
        {
            BaseResult<APIAccountSigninResponse> returnResult = new BaseResult<APIAccountSigninResponse>();

            try
            {
                if (_authenStatus == true)
                {
                    AccountProfileLogic accountProfileLogic = new AccountProfileLogic();
                    returnResult = accountProfileLogic.SingInByLine(request);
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
        
        /// <summary>
        /// accId is passed to the logic exactly as received, with no check here for null or empty.
        /// </summary>
        public BaseResult<APIAccountInfoResponse> GetUserInfo(String accId)
        {
            BaseResult<APIAccountInfoResponse> returnResult = new BaseResult<APIAccountInfoResponse>();

            try
            {
                if (_authenStatus == true)
                {
                    AccountProfileLogic accountProfileLogic = new AccountProfileLogic();
                    returnResult = accountProfileLogic.GetUserInfo(accId);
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

        /// <summary>
        /// Saving goes through SaveUserInfoForAPI; the bool? result carries the outcome.
        /// </summary>
        public BaseResult<bool?> SaveUserInfo(APIAccountInfo request)
        {
            BaseResult<bool?> returnResult = new BaseResult<bool?>();

            try
            {
                if (_authenStatus == true)
                {
                    AccountProfileLogic accountProfileLogic = new AccountProfileLogic();
                    returnResult = accountProfileLogic.SaveUserInfoForAPI(request);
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

        public BaseResult<bool?> ChangePassword(APIAccountChangePasswordRequest request)
        {
            BaseResult<bool?> returnResult = new BaseResult<bool?>();

            try
            {
                if (_authenStatus == true)
                {
                    AccountProfileLogic accountProfileLogic = new AccountProfileLogic();
                    returnResult = accountProfileLogic.ChangePassword(request);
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

        /// <summary>
        /// The image and acc_id are read from HttpContext.Current.Request, not from the Stream
        /// parameter.
        /// </summary>
        public BaseResult<APIUploadImageProfileResponse> UploadImage(Stream data)
        {
            BaseResult<APIUploadImageProfileResponse> returnResult = new BaseResult<APIUploadImageProfileResponse>();
            try
            {
                if (_authenStatus == true)
                {
                    HttpContext context = HttpContext.Current;
                    // The Request indexer looks in the query string, form fields, cookies and
                    // server variables, so acc_id may arrive in any of them.
                    string accId = context.Request["acc_id"];

                    HttpPostedFile picture = null;
                    // Only the first posted file is considered; any further files in the same
                    // request are ignored.
                    if (context.Request.Files.Count > 0)
                    {
                        picture = context.Request.Files[0];
                    }
                
                    // A missing or empty acc_id is reported with status "405" and a message, and
                    // nothing is uploaded or saved.
                    if (String.IsNullOrEmpty(accId))
                    {
                        returnResult.StatusCode = "405";
                        returnResult.Message = "The image AccId is required.";
                    }
                    else if (picture.ContentType != "image/jpeg")
                    {
                        returnResult.StatusCode = "406";
                        returnResult.Message = "The MimeType image file invalid";
                    }
                    else
                    {
                        Stream inputStream = picture.InputStream;
                        // The picture bytes are uploaded under the configured image profile and
                        // the "AccountProfile/" path for this accId, and the call returns the link
                        // to the stored image.
                        string imageProfile = Configurator.ImageProfile;
                        string profileImagePath = "AccountProfile/";
                        byte[] imgBytes = ImageTransformer.RealStreamToBytes(inputStream);
                        string imageLink = Anywhere2Go.Library.Upload.UploadImage.UploadAccount(imgBytes, accId, imageProfile, profileImagePath, "");

                        AccountProfileLogic accountProfileLogic = new AccountProfileLogic();
                        // The link from the upload is what gets saved against the account, so the
                        // upload has to finish before this call.
                        returnResult = accountProfileLogic.SaveUserImageAccountProfile(accId, imageLink);
                    }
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

        public BaseResult<bool?> VerifyEmail(APIVerifyEmailRequest request)
        {
            BaseResult<bool?> returnResult = new BaseResult<bool?>();

            try
            {
                if (_authenStatus == true)
                {
                    AccountProfileLogic accountProfileLogic = new AccountProfileLogic();
                    // The logic receives the current HttpContext along with the request.
                    returnResult = accountProfileLogic.VerifyEmail(request, HttpContext.Current);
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

        public BaseResult<bool?> ForgotPassword(APIForgotPasswordRequest request)
        {
            BaseResult<bool?> returnResult = new BaseResult<bool?>();

            try
            {
                if (_authenStatus == true)
                {
                    AccountProfileLogic accountProfileLogic = new AccountProfileLogic();
                    // As with VerifyEmail, the current HttpContext is passed through to the logic.
                    returnResult = accountProfileLogic.ForgotPassword(request, HttpContext.Current);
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

        /// <summary>
        /// Has no try/catch, so an exception from Subscribe or SubscribeLog leaves the method
        /// instead of becoming a SystemError result.
        /// </summary>
        public BaseResult<string> Subscribe(APIDevice request)
        {
            BaseResult<string> returnResult = new BaseResult<string>();

            if (_authenStatus == true)
            {
                AccountProfileLogic accountProfileLogic = new AccountProfileLogic();
                returnResult = accountProfileLogic.Subscribe(request);
                // Runs after Subscribe with the same request; its return value is not used, and
                // the client gets only Subscribe's result.
                accountProfileLogic.SubscribeLog(request);
            }
            else
            {
                returnResult.Unauthorized();
            }

            return returnResult;
        }

        /// <summary>
        /// Like Subscribe, has no try/catch; the sign-out is keyed by the request's accId and
        /// token.
        /// </summary>
        public BaseResult<bool?> SignOut(APISignOut request)
        {
            BaseResult<bool?> returnResult = new BaseResult<bool?>();

            if (_authenStatus == true)
            {
                AccountProfileLogic accountProfileLogic = new AccountProfileLogic();
                returnResult = accountProfileLogic.SignOutByToken(request.accId, request.token);
            }
            else
            {
                returnResult.Unauthorized();
            }

            return returnResult;
        }

        /// <summary>
        /// Returns the same APIAccountSignupResponse shape as Signup, but uses the SingUpQuavemex
        /// path and its own request type.
        /// </summary>
        public BaseResult<APIAccountSignupResponse> SignupQuavemex(APIAccountSignupQuavemexRequest request)
        {
            BaseResult<APIAccountSignupResponse> returnResult = new BaseResult<APIAccountSignupResponse>();

            try
            {
                if (_authenStatus == true)
                {
                    AccountProfileLogic accountProfileLogic = new AccountProfileLogic();
                    returnResult = accountProfileLogic.SingUpQuavemex(request);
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

        /// <summary>
        /// Same pattern as SignupQuavemex, routed to SingUpCpy.
        /// </summary>
        public BaseResult<APIAccountSignupResponse> SignupCpy(APIAccountSignupCpyRequest request)
        {
            BaseResult<APIAccountSignupResponse> returnResult = new BaseResult<APIAccountSignupResponse>();

            try
            {
                if (_authenStatus == true)
                {
                    AccountProfileLogic accountProfileLogic = new AccountProfileLogic();
                    returnResult = accountProfileLogic.SingUpCpy(request);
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
