/*
 * Request and response shapes of the account routes. The [Required] marks are what IsInvalid in
 * BaseLogic checks, so removing one lets that field through as null instead of giving 405.
 */
using System.ComponentModel.DataAnnotations;

namespace ClaimDi.DataAccess.Object.API
{
    public class APIAccountSignupRequest
    {
        [Required]
        public string Email { get; set; }
        [Required]
        public string Password { get; set; }
        [Required]
        public string FirstName { get; set; }
        public string LastName { get; set; }
        public string Tel { get; set; }
    }

    /// <summary>
    /// Same fields as the base; the route, not the type, picks the App value that is stored.
    /// </summary>
    public class APIAccountSignupQuavemexRequest : APIAccountSignupRequest
    {
    }

    public class APIAccountSignupCpyRequest : APIAccountSignupRequest
    {
    }

    public class APIAccountSignupResponse
    {
        public string AccId { get; set; }
    }

    public class APIAccountSigninRequest
    {
        [Required]
        public string Email { get; set; }
        [Required]
        public string Password { get; set; }
    }

    public class APIAccountSigninByFacebookRequest
    {
        [Required]
        public string FacebookId { get; set; }
        public string Email { get; set; }
        public string FirstName { get; set; }
        public string LastName { get; set; }
    }

    public class APIAccountSigninByLineRequest
    {
        [Required]
        public string LineId { get; set; }
        public string Email { get; set; }
        public string FirstName { get; set; }
        public string LastName { get; set; }
    }

    public class APIAccountInfo
    {
        /// <summary>
        /// Only AccId is required. FirstName, LastName and Tel are written as given, so leaving one
        /// out clears it.
        /// </summary>
        [Required]
        public string AccId { get; set; }
        public string FirstName { get; set; }
        public string LastName { get; set; }
        public string Tel { get; set; }
    }

    /// <summary>
    /// Extends APIAccountInfo so that the seven columns of AccountFields map onto AccId, FirstName,
    /// LastName, Tel, Email, ImageLink and App.
    /// </summary>
    public class APIAccountInfoResponse : APIAccountInfo
    {
        public string Email { get; set; }
        public string ImageLink { get; set; }
        public string App { get; set; }
    }

    /// <summary>
    /// Same properties again, so sign-in replies carry the full profile.
    /// </summary>
    public class APIAccountSigninResponse : APIAccountInfoResponse
    {
    }

    public class APIAccountChangePasswordRequest
    {
        [Required]
        public string AccId { get; set; }
        [Required]
        public string OldPassword { get; set; }
        [Required]
        public string NewPassword { get; set; }
    }

    public class APIUploadImageProfileResponse
    {
        public string ImageLink { get; set; }
    }

    public class APIVerifyEmailRequest
    {
        [Required]
        public string Email { get; set; }
    }

    public class APIForgotPasswordRequest
    {
        [Required]
        public string Email { get; set; }
    }

    public class APIDevice
    {
        /// <summary>
        /// AccId and Token are required; DeviceType may be null.
        /// </summary>
        [Required]
        public string AccId { get; set; }
        [Required]
        public string Token { get; set; }
        public string DeviceType { get; set; }
    }

    /// <summary>
    /// Lower-case property names with no Required marks. The sign-out test posts accId and token
    /// under these names.
    /// </summary>
    public class APISignOut
    {
        public string accId { get; set; }
        public string token { get; set; }
    }
}
