/*
 * Declares the account-related HTTP endpoints of a WCF REST service, each operation bound to a
 * relative URI and HTTP verb and answering in JSON. Every operation wraps its payload in
 * BaseResult<T>. Sign-in, sign-up, profile, password, image upload, email verification, device
 * subscription and sign-out requests all arrive through the implementing class, which holds the
 * logic.
 */
using ClaimDi.DataAccess.Object.API;
using System;
using System.IO;
using System.ServiceModel;
using System.ServiceModel.Web;

namespace Claimdi.WCF.Consumer
{
    /// <summary>
    /// The WebInvoke routing and JSON formatting below take effect only when the service is hosted
    /// with WCF's web HTTP behavior.
    /// </summary>
    [ServiceContract]
    public interface IAccount
    {
    
        /// <summary>
        /// The three sign-in routes share one response type, so a client reads the same shape
        /// whatever provider it signed in with.
        /// </summary>
        [OperationContract]
        [WebInvoke(Method = "POST", UriTemplate = "/signin", ResponseFormat = WebMessageFormat.Json, RequestFormat = WebMessageFormat.Json)]
        BaseResult<APIAccountSigninResponse> Signin(APIAccountSigninRequest request);

        [OperationContract]
        [WebInvoke(Method = "POST", UriTemplate = "/signin_by_facebook", ResponseFormat = WebMessageFormat.Json, RequestFormat = WebMessageFormat.Json)]
        BaseResult<APIAccountSigninResponse> SigninByFacebook(APIAccountSigninByFacebookRequest request);

        [OperationContract]
        [WebInvoke(Method = "POST", UriTemplate = "/signin_by_line", ResponseFormat = WebMessageFormat.Json, RequestFormat = WebMessageFormat.Json)]
        BaseResult<APIAccountSigninResponse> SigninByLine(APIAccountSigninByLineRequest request);

        /// <summary>
        /// The sign-up routes here and further down all return APIAccountSignupResponse and differ
        /// only in request type and path.
        /// </summary>
        [OperationContract]
        [WebInvoke(Method = "POST", UriTemplate = "/signup", ResponseFormat = WebMessageFormat.Json, RequestFormat = WebMessageFormat.Json)]
        BaseResult<APIAccountSignupResponse> Signup(APIAccountSignupRequest request);

        /// <summary>
        /// WCF binds the {accId} path segment by name to the string parameter, and UriTemplate path
        /// variables must be strings. As the only GET, it takes any single-segment GET path.
        /// </summary>
        [OperationContract]
        [WebInvoke(Method = "GET", UriTemplate = "/{accId}", ResponseFormat = WebMessageFormat.Json)]
        BaseResult<APIAccountInfoResponse> GetUserInfo(string accId);

        [OperationContract]
        [WebInvoke(Method = "POST", UriTemplate = "/save_user_info", ResponseFormat = WebMessageFormat.Json, RequestFormat = WebMessageFormat.Json)]
        BaseResult<Boolean?> SaveUserInfo(APIAccountInfo request);

        [OperationContract]
        [WebInvoke(Method = "POST", UriTemplate = "/change_password", ResponseFormat = WebMessageFormat.Json, RequestFormat = WebMessageFormat.Json)]
        BaseResult<Boolean?> ChangePassword(APIAccountChangePasswordRequest request);

        /// <summary>
        /// With a lone Stream parameter WCF hands over the raw request body undeserialized, so the
        /// implementation must parse the upload itself.
        /// </summary>
        [OperationContract]
        [WebInvoke(Method = "POST", UriTemplate = "/upload_image", ResponseFormat = WebMessageFormat.Json)]
        BaseResult<APIUploadImageProfileResponse> UploadImage(Stream data);

        [OperationContract]
        [WebInvoke(Method = "POST", UriTemplate = "/verify_email", ResponseFormat = WebMessageFormat.Json)]
        BaseResult<Boolean?> VerifyEmail(APIVerifyEmailRequest request);

        [OperationContract]
        [WebInvoke(Method = "POST", UriTemplate = "/forgot_password", ResponseFormat = WebMessageFormat.Json)]
        BaseResult<Boolean?> ForgotPassword(APIForgotPasswordRequest request);
        [OperationContract]
        [WebInvoke(Method = "POST", UriTemplate = "/Subscribe", ResponseFormat = WebMessageFormat.Json)]
        BaseResult<String> Subscribe(APIDevice obj);

        [OperationContract]
        [WebInvoke(Method = "POST", UriTemplate = "/signout", ResponseFormat = WebMessageFormat.Json, RequestFormat = WebMessageFormat.Json)]
        BaseResult<Boolean?> SignOut(APISignOut SignOut);
        [OperationContract]
        [WebInvoke(Method = "POST", UriTemplate = "/signup_quavemex", ResponseFormat = WebMessageFormat.Json, RequestFormat = WebMessageFormat.Json)]
        BaseResult<APIAccountSignupResponse> SignupQuavemex(APIAccountSignupQuavemexRequest request);

        [OperationContract]
        [WebInvoke(Method = "POST", UriTemplate = "/signup_cpy", ResponseFormat = WebMessageFormat.Json, RequestFormat = WebMessageFormat.Json)]
        BaseResult<APIAccountSignupResponse> SignupCpy(APIAccountSignupCpyRequest request);

    }
}
