/*
 * WCF REST contract for master data. Three POST sync routes share one request type and one
 * response type and differ only in their path. A fourth POST returns the words for a language, and
 * a GET returns a bare string.
 */
using ClaimDi.DataAccess.Object.API;
using System;
using System.ServiceModel;
using System.ServiceModel.Web;

namespace Claimdi.WCF.Consumer
{
   [ServiceContract]
   public interface IMaster
   {
    
        [OperationContract]
        [WebInvoke(Method = "POST", UriTemplate = "/sync", ResponseFormat = WebMessageFormat.Json)]
        BaseResult<SyncMasterDataResponse> Sync(SyncMasterDataRequest request);
        [OperationContract]
        [WebInvoke(Method = "POST", UriTemplate = "/sync_quavemex", ResponseFormat = WebMessageFormat.Json)]
        BaseResult<SyncMasterDataResponse> SyncQuavemex(SyncMasterDataRequest request);

        [OperationContract]
        [WebInvoke(Method = "POST", UriTemplate = "/sync_cpy", ResponseFormat = WebMessageFormat.Json)]
        BaseResult<SyncMasterDataResponse> SyncCpy(SyncMasterDataRequest request);
        /// <summary>
        /// BodyStyle Bare means the JSON body is the MasterLanguageRequest itself, not an object
        /// wrapping it.
        /// </summary>
        [OperationContract]
        [WebInvoke(Method = "POST", UriTemplate = "/word_by_language", BodyStyle = WebMessageBodyStyle.Bare, ResponseFormat = WebMessageFormat.Json, RequestFormat = WebMessageFormat.Json)]
        BaseResult<MasterLanguage> MasterWordByLanguage(MasterLanguageRequest request);

        /// <summary>
        /// Returns a plain String rather than a BaseResult, so callers get a JSON string with no
        /// result wrapper.
        /// </summary>
        [OperationContract]
        [WebInvoke(Method = "GET", UriTemplate = "/checkservicedatabase", ResponseFormat = WebMessageFormat.Json)]
        String CheckServiceDatabase();

    }
}
