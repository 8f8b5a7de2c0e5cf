/*
 * Shapes for requesting a token, syncing master lists and fetching language text.
 */
using ClaimDi.DataAccess.Entity;
using System.Collections.Generic;
using System.ComponentModel.DataAnnotations;

namespace ClaimDi.DataAccess.Object.API
{
    /// <summary>
    /// The lower-case property names are the JSON names clients send, so renaming them changes the
    /// request format; all three are required.
    /// </summary>
    public class APIToken
    {
        [Required]
        public string user_key { get; set; }
        [Required]
        public string app_key { get; set; }
        [Required]
        public string password { get; set; }
    }

    public class APITokenResponse
    {
        public string token { get; set; }
    }

    public class SyncMasterDataRequest
    {
        public string DeviceType { get; set; }
        public string Version { get; set; }
    }

    public class SyncMasterDataResponse
    {
        /// <summary>
        /// Every list uses the base MasterItem, so car types, provinces, insurers and picture types
        /// all travel as an id plus two name fields.
        /// </summary>
        public List<MasterItem> CarTypes { get; set; }
        public List<MasterItem> Provinces { get; set; }
        public List<MasterItem> Insurers { get; set; }
        public List<MasterItem> PictureTypes { get; set; }
    }

    public class MasterLanguageRequest
    {
        public string Language { get; set; }
        public string Criteria { get; set; }
    }

    public class MasterLanguage
    {
        /// <summary>
        /// Each of the eleven sections is an AjaxDictionary, so it is written as one JSON object
        /// whose names are the text keys, not as a list of key/value pairs.
        /// </summary>
        public AjaxDictionary<string, object> CarInfo { get; set; }
        public AjaxDictionary<string, object> SignIn { get; set; }
        public AjaxDictionary<string, object> Claim { get; set; }
        public AjaxDictionary<string, object> Common { get; set; }
        public AjaxDictionary<string, object> Inspection { get; set; }
        public AjaxDictionary<string, object> User { get; set; }
        public AjaxDictionary<string, object> Main { get; set; }
        public AjaxDictionary<string, object> ILertU { get; set; }
        public AjaxDictionary<string, object> ReportClaimDi { get; set; }
        public AjaxDictionary<string, object> Cargo { get; set; }
        public AjaxDictionary<string, object> Garage { get; set; }
        public string Criteria { get; set; }
    }
}
