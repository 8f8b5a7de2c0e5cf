/*
 * Serves app start-up data through WCF. Three sync operations return master data plus an update
 * check against minimum app versions held in Configurator, and a fourth returns localized UI
 * strings read from .resx files. Sync, SyncQuavemex and SyncCpy share one flow and differ only in
 * which iOS and Android version settings they pass to IsOverOrEqualVersion. Every operation except
 * CheckServiceDatabase first checks the _authenStatus flag inherited from Authorization and
 * reports problems as status codes inside BaseResult. MasterWordByLanguage returns a Criteria
 * timestamp that the client can send back, so later calls return only the .resx files changed
 * since then.
 */
using ClaimDi.DataAccess.Object.API;
using System;
using System.ServiceModel;
using System.ServiceModel.Web;

namespace Claimdi.WCF.Consumer
{
    public class Master : Authorization, IMaster
    {
        #region Constructor
        /// <summary>
        /// Authorize runs first, and then _authenStatus is set to true whatever Authorize left in
        /// it. Operations on an instance built here therefore see true unless the field is changed
        /// after construction.
        /// </summary>
        public Master()
        {
            Authorize();
            _authenStatus = true;
        }
        #endregion

        /// <summary>
        /// Builds the result in three stages: an optional version check that may leave a 409
        /// "please update" status, then the master data for the request, then a 500 status if
        /// anything throws.
        /// </summary>
        public BaseResult<SyncMasterDataResponse> Sync(SyncMasterDataRequest request)
        {
            BaseResult<SyncMasterDataResponse> ret = new BaseResult<SyncMasterDataResponse>();

            try
            {
                if (_authenStatus)
                {
                    // The version check runs only when both DeviceType and Version are present. If
                    // either is missing, the result keeps its default status and only master data
                    // is added.
                    if (!string.IsNullOrEmpty(request.DeviceType) && !string.IsNullOrEmpty(request.Version))
                    {
                        // The device type comparisons below are exact and case-sensitive. "ios" or
                        // "Android" matches neither branch, so such a request keeps the 409 preset
                        // below.
                        string iOSDeviceType = "iOS";
                        string AndroidDeviceType = "android";

                        // The 409 status is set before the comparison and stays unless a matching
                        // device type passes its minimum-version check.
                        ret.StatusCode = "409";
                        ret.Message = "กรุณาอัพเดทโปรแกรม (Please update the application.)";

                        if (request.DeviceType == iOSDeviceType)
                        {
                            // When the configured iOS minimum is empty, IsOverOrEqualVersion
                            // returns true, so the 409 is cleared.
                            if (IsOverOrEqualVersion(request.Version, ClaimDi.DataAccess.Configurator.iOSVersion))
                            {
                                // Replacing ret with a new BaseResult drops the preset 409 status
                                // and message and restores the default status.
                                ret = new BaseResult<SyncMasterDataResponse>();
                            }
                        }
                        else if (request.DeviceType == AndroidDeviceType)
                        {
                            if (IsOverOrEqualVersion(request.Version, ClaimDi.DataAccess.Configurator.AndroidVersion))
                            {
                                ret = new BaseResult<SyncMasterDataResponse>();
                            }
                        }
                    }

                    // Master data is attached in every authorized case, including when the 409
                    // status remains. An outdated client therefore receives both the update prompt
                    // and the data.
                    ret.Result = new ClaimDi.Business.Master.MasterDataLogic().GetMasterData(request);
                }
                else
                {
                    ret.StatusCode = "401";
                    ret.Message = "ไม่สามารถอนุญาติให้ใช้งานในระบบ กรุณารับรองสิทธิ์ก่อนการใช้งาน (You don't have authorized. Please contact the support team to request the permission.";
                }
            }
            catch (Exception ex)
            {
                // A 500 here overwrites any 409 set earlier. If GetMasterData threw, Result stays
                // unset.
                ret.StatusCode = "500";
                ret.Message = "พบข้อผิดพลาด กรุณาติดต่อผู้ดูแลระบบ (System Error. Please contact system admin.)";
                ret.SystemErrorMessage = ex.Message;
            }

            return ret;
        }

        /// <summary>
        /// Same flow as Sync, but the minimum versions come from the iOSVersionQuavemex and
        /// AndroidVersionQuavemex settings.
        /// </summary>
        public BaseResult<SyncMasterDataResponse> SyncQuavemex(SyncMasterDataRequest request)
        {
            BaseResult<SyncMasterDataResponse> ret = new BaseResult<SyncMasterDataResponse>();

            try
            {
                if (_authenStatus)
                {
                    if (!string.IsNullOrEmpty(request.DeviceType) && !string.IsNullOrEmpty(request.Version))
                    {
                        string iOSDeviceType = "iOS";
                        string AndroidDeviceType = "android";

                        ret.StatusCode = "409";
                        ret.Message = "กรุณาอัพเดทโปรแกรม (Please update the application.)";

                        if (request.DeviceType == iOSDeviceType)
                        {
                            if (IsOverOrEqualVersion(request.Version, ClaimDi.DataAccess.Configurator.iOSVersionQuavemex))
                            {
                                ret = new BaseResult<SyncMasterDataResponse>();
                            }
                        }
                        else if (request.DeviceType == AndroidDeviceType)
                        {
                            // The Android branch reads AndroidVersionQuavemex. An empty setting
                            // lets every Android version pass.
                            if (IsOverOrEqualVersion(request.Version, ClaimDi.DataAccess.Configurator.AndroidVersionQuavemex))
                            {
                                ret = new BaseResult<SyncMasterDataResponse>();
                            }
                        }
                    }

                    ret.Result = new ClaimDi.Business.Master.MasterDataLogic().GetMasterData(request);
                }
                else
                {
                    ret.StatusCode = "401";
                    ret.Message = "ไม่สามารถอนุญาติให้ใช้งานในระบบ กรุณารับรองสิทธิ์ก่อนการใช้งาน (You don't have authorized. Please contact the support team to request the permission.";
                }
            }
            catch (Exception ex)
            {
                ret.StatusCode = "500";
                ret.Message = "พบข้อผิดพลาด กรุณาติดต่อผู้ดูแลระบบ (System Error. Please contact system admin.)";
                ret.SystemErrorMessage = ex.Message;
            }

            return ret;
        }

        /// <summary>
        /// Same flow as Sync, but the minimum versions come from the iOSVersionCpy and
        /// AndroidVersionCpy settings.
        /// </summary>
        public BaseResult<SyncMasterDataResponse> SyncCpy(SyncMasterDataRequest request)
        {
            BaseResult<SyncMasterDataResponse> ret = new BaseResult<SyncMasterDataResponse>();

            try
            {
                if (_authenStatus)
                {
                    if (!string.IsNullOrEmpty(request.DeviceType) && !string.IsNullOrEmpty(request.Version))
                    {
                        string iOSDeviceType = "iOS";
                        string AndroidDeviceType = "android";

                        ret.StatusCode = "409";
                        ret.Message = "กรุณาอัพเดทโปรแกรม (Please update the application.)";

                        if (request.DeviceType == iOSDeviceType)
                        {
                            if (IsOverOrEqualVersion(request.Version, ClaimDi.DataAccess.Configurator.iOSVersionCpy))
                            {
                                ret = new BaseResult<SyncMasterDataResponse>();
                            }
                        }
                        else if (request.DeviceType == AndroidDeviceType)
                        {
                            // The Android branch reads AndroidVersionCpy. An empty setting lets
                            // every Android version pass.
                            if (IsOverOrEqualVersion(request.Version, ClaimDi.DataAccess.Configurator.AndroidVersionCpy))
                            {
                                ret = new BaseResult<SyncMasterDataResponse>();
                            }
                        }
                    }

                    ret.Result = new ClaimDi.Business.Master.MasterDataLogic().GetMasterData(request);
                }
                else
                {
                    ret.StatusCode = "401";
                    ret.Message = "ไม่สามารถอนุญาติให้ใช้งานในระบบ กรุณารับรองสิทธิ์ก่อนการใช้งาน (You don't have authorized. Please contact the support team to request the permission.";
                }
            }
            catch (Exception ex)
            {
                ret.StatusCode = "500";
                ret.Message = "พบข้อผิดพลาด กรุณาติดต่อผู้ดูแลระบบ (System Error. Please contact system admin.)";
                ret.SystemErrorMessage = ex.Message;
            }

            return ret;
        }

        /// <summary>
        /// Compares dotted numeric versions part by part as integers, not as text. It returns true
        /// when requestVersion is at least targetVersion and false when it is lower or cannot be
        /// parsed.
        /// </summary>
        private bool IsOverOrEqualVersion(string requestVersion, string targetVersion)
        {
            // An empty or null target means no minimum is configured, so every request version
            // passes.
            if (string.IsNullOrEmpty(targetVersion))
                return true;

            try
            {
                // Each dot-separated part goes through Convert.ToInt32. A non-numeric or empty
                // part, such as "1.a" or "1..2", throws, and the catch below turns that into
                // false. Surrounding spaces of the whole string are removed first.
                int[] requestVersionInt = Array.ConvertAll(requestVersion.Trim().Split('.'), Convert.ToInt32);
                int[] targerVersionInt = Array.ConvertAll(targetVersion.Trim().Split('.'), Convert.ToInt32);
                int compare = 0;
                // The loop stops at the first part that differs. When one version has fewer parts,
                // each missing part counts as 0, so "1.2" and "1.2.0" compare equal.
                for (int i = 0; compare == 0 && i < Math.Max(requestVersionInt.Length, targerVersionInt.Length); i++)
                {
                    // Example: request "2.10" and target "2.9" give [2,10] and [2,9]. Index 0
                    // compares 2 with 2 and gives 0, index 1 compares 10 with 9 and gives 1, so
                    // the result is true. A plain string comparison would put "2.10" below "2.9".
                    compare = (i < requestVersionInt.Length ? requestVersionInt[i] : 0).CompareTo(i < targerVersionInt.Length ? targerVersionInt[i] : 0);
                }

                // compare is 0 when all parts match and positive when the request is newer, and
                // both count as meeting the minimum.
                if (!(compare < 0))
                {
                    return true;
                }
            }
            catch (Exception)
            {
                // Any parse failure counts as below the minimum, so the caller keeps its 409
                // status.
                return false;
            }

            return false;
        }

        /// <summary>
        /// Returns one key/value dictionary per .resx resource file for the requested language.
        /// Each file is read only when no valid criteria timestamp was sent, or when the file was
        /// last written after that timestamp. A section that is not read is not assigned by this
        /// method.
        /// </summary>
        public BaseResult<MasterLanguage> MasterWordByLanguage(MasterLanguageRequest request)
        {
            #region Language Init

            BaseResult<MasterLanguage> ret = new BaseResult<MasterLanguage>();
            // Result is created before the try block so that the Criteria assignment after the
            // catch always has an object to write to.
            ret.Result = new MasterLanguage();

            try
            {
                #region Prepare variables

                // Language defaults to "TH" and is upper-cased when building each path, so "th"
                // and "TH" read the same folder.
                string language = "TH";

                if (!string.IsNullOrEmpty(request.Language))
                {
                    language = request.Language;
                }

                DateTime? dateCriteria = null;

                if (!string.IsNullOrEmpty(request.Criteria))
                {
                    DateTime parsedDateTime;
                    // Criteria must match "yyyy-MM-dd HH:mm:ss" exactly under the invariant
                    // culture. Any other format leaves dateCriteria null, which makes every
                    // section load as on a first call.
                    if (DateTime.TryParseExact(request.Criteria, "yyyy-MM-dd HH:mm:ss", System.Globalization.CultureInfo.InvariantCulture, System.Globalization.DateTimeStyles.None, out parsedDateTime))
                    {
                        dateCriteria = parsedDateTime;
                    }
                }

                // HttpContext.Current is used only to map the site-relative /Languages paths to
                // disk paths, so this needs an ASP.NET request context.
                var svContext = System.Web.HttpContext.Current;

                #endregion

                #region Car Information

                string carInfoPath = svContext.Server.MapPath(string.Format("/Languages/{0}/CarResources.resx", language.ToUpper()));
                // The file's last write time is the basis for deciding whether the client's copy
                // of this section is stale.
                DateTime carInfoLastModifiedTime = System.IO.File.GetLastWriteTime(carInfoPath);

                // A section is read when no criteria was given, or when the criteria is strictly
                // earlier than the file's last write time. Example: if the client's criteria is
                // later than the file's write time, CarInfo is skipped. A criteria exactly equal
                // to the write time also skips it.
                if ((dateCriteria.HasValue && dateCriteria < carInfoLastModifiedTime) || dateCriteria == null)
                {
                    // A fresh dictionary is created only inside the branch, so a skipped section
                    // is never assigned here.
                    ret.Result.CarInfo = new AjaxDictionary<string, object>();

                    using (System.Resources.ResXResourceReader resxReader = new System.Resources.ResXResourceReader(carInfoPath))
                    {
                        foreach (System.Collections.DictionaryEntry entry in resxReader)
                        {
                            // Keys and values are stored as strings via ToString, whatever type
                            // the .resx entry holds.
                            ret.Result.CarInfo.Add(entry.Key.ToString(), entry.Value.ToString());
                        }
                    }
                }

                #endregion

                #region Sign In Information

                string signInPath = svContext.Server.MapPath(string.Format("/Languages/{0}/SignInResources.resx", language.ToUpper()));
                DateTime signInLastModifiedTime = System.IO.File.GetLastWriteTime(signInPath);

                // Sign-in strings follow the same timestamp rule as the car section.
                if ((dateCriteria.HasValue && dateCriteria < signInLastModifiedTime) || dateCriteria == null)
                {
                    ret.Result.SignIn = new AjaxDictionary<string, object>();

                    using (System.Resources.ResXResourceReader resxReader = new System.Resources.ResXResourceReader(signInPath))
                    {
                        foreach (System.Collections.DictionaryEntry entry in resxReader)
                        {
                            ret.Result.SignIn.Add(entry.Key.ToString(), entry.Value.ToString());
                        }
                    }
                }

                #endregion

                #region Claim's Information

                // Claim, common, inspection, user, main and the later sections each repeat this
                // pattern with their own file and their own last write time. As a result, one call
                // can return some sections and not others.
                string claimPath = svContext.Server.MapPath(string.Format("/Languages/{0}/ClaimResources.resx", language.ToUpper()));
                DateTime claimLastModifiedTime = System.IO.File.GetLastWriteTime(claimPath);

                if ((dateCriteria.HasValue && dateCriteria < claimLastModifiedTime) || dateCriteria == null)
                {
                    ret.Result.Claim = new AjaxDictionary<string, object>();

                    using (System.Resources.ResXResourceReader resxReader = new System.Resources.ResXResourceReader(claimPath))
                    {
                        foreach (System.Collections.DictionaryEntry entry in resxReader)
                        {
                            ret.Result.Claim.Add(entry.Key.ToString(), entry.Value.ToString());
                        }
                    }
                }

                #endregion

                #region Common Information

                string commonPath = svContext.Server.MapPath(string.Format("/Languages/{0}/CommonResources.resx", language.ToUpper()));
                DateTime commonLastModifiedTime = System.IO.File.GetLastWriteTime(commonPath);

                if ((dateCriteria.HasValue && dateCriteria < commonLastModifiedTime) || dateCriteria == null)
                {
                    ret.Result.Common = new AjaxDictionary<string, object>();

                    using (System.Resources.ResXResourceReader resxReader = new System.Resources.ResXResourceReader(commonPath))
                    {
                        foreach (System.Collections.DictionaryEntry entry in resxReader)
                        {
                            ret.Result.Common.Add(entry.Key.ToString(), entry.Value.ToString());
                        }
                    }
                }

                #endregion

                #region Inspection Information

                string inspectionPath = svContext.Server.MapPath(string.Format("/Languages/{0}/InpectionResources.resx", language.ToUpper()));
                DateTime inspectionLastModifiedTime = System.IO.File.GetLastWriteTime(inspectionPath);

                // The inspection section reads the file named InpectionResources.resx.
                if ((dateCriteria.HasValue && dateCriteria < inspectionLastModifiedTime) || dateCriteria == null)
                {
                    ret.Result.Inspection = new AjaxDictionary<string, object>();

                    using (System.Resources.ResXResourceReader resxReader = new System.Resources.ResXResourceReader(inspectionPath))
                    {
                        foreach (System.Collections.DictionaryEntry entry in resxReader)
                        {
                            ret.Result.Inspection.Add(entry.Key.ToString(), entry.Value.ToString());
                        }
                    }
                }

                #endregion

                #region User Information

                string userPath = svContext.Server.MapPath(string.Format("/Languages/{0}/UserResources.resx", language.ToUpper()));
                DateTime userLastModifiedTime = System.IO.File.GetLastWriteTime(userPath);

                if ((dateCriteria.HasValue && dateCriteria < userLastModifiedTime) || dateCriteria == null)
                {
                    ret.Result.User = new AjaxDictionary<string, object>();

                    using (System.Resources.ResXResourceReader resxReader = new System.Resources.ResXResourceReader(userPath))
                    {
                        foreach (System.Collections.DictionaryEntry entry in resxReader)
                        {
                            ret.Result.User.Add(entry.Key.ToString(), entry.Value.ToString());
                        }
                    }
                }

                #endregion

                #region Main Information

                string mainPath = svContext.Server.MapPath(string.Format("/Languages/{0}/MainResources.resx", language.ToUpper()));
                DateTime mainModifiedTime = System.IO.File.GetLastWriteTime(mainPath);

                if ((dateCriteria.HasValue && dateCriteria < mainModifiedTime) || dateCriteria == null)
                {
                    ret.Result.Main = new AjaxDictionary<string, object>();

                    using (System.Resources.ResXResourceReader resxReader = new System.Resources.ResXResourceReader(mainPath))
                    {
                        foreach (System.Collections.DictionaryEntry entry in resxReader)
                        {
                            ret.Result.Main.Add(entry.Key.ToString(), entry.Value.ToString());
                        }
                    }
                }

                #endregion

                #region ILertU Information

                string ILertUPath = svContext.Server.MapPath(string.Format("/Languages/{0}/ILertUResources.resx", language.ToUpper()));
                DateTime ILertUModifiedTime = System.IO.File.GetLastWriteTime(ILertUPath);

                if ((dateCriteria.HasValue && dateCriteria < ILertUModifiedTime) || dateCriteria == null)
                {
                    ret.Result.ILertU = new AjaxDictionary<string, object>();

                    using (System.Resources.ResXResourceReader resxReader = new System.Resources.ResXResourceReader(ILertUPath))
                    {
                        foreach (System.Collections.DictionaryEntry entry in resxReader)
                        {
                            ret.Result.ILertU.Add(entry.Key.ToString(), entry.Value.ToString());
                        }
                    }
                }


                #endregion

                #region Cargo Claim Information

                string ClaimCargoPath = svContext.Server.MapPath(string.Format("/Languages/{0}/ReportClaimDiResources.resx", language.ToUpper()));
                DateTime ClaimCargoModifiedTime = System.IO.File.GetLastWriteTime(ClaimCargoPath);

                // The ReportClaimDiResources.resx file fills the ReportClaimDi property.
                if ((dateCriteria.HasValue && dateCriteria < ClaimCargoModifiedTime) || dateCriteria == null)
                {
                    ret.Result.ReportClaimDi = new AjaxDictionary<string, object>();

                    using (System.Resources.ResXResourceReader resxReader = new System.Resources.ResXResourceReader(ClaimCargoPath))
                    {
                        foreach (System.Collections.DictionaryEntry entry in resxReader)
                        {
                            ret.Result.ReportClaimDi.Add(entry.Key.ToString(), entry.Value.ToString());
                        }
                    }
                }


                #endregion

                #region Cargo Information

                string cargoPath = svContext.Server.MapPath(string.Format("/Languages/{0}/CargoResources.resx", language.ToUpper()));
                DateTime cargoModifiedTime = System.IO.File.GetLastWriteTime(cargoPath);

                if ((dateCriteria.HasValue && dateCriteria < cargoModifiedTime) || dateCriteria == null)
                {
                    ret.Result.Cargo = new AjaxDictionary<string, object>();

                    using (System.Resources.ResXResourceReader resxReader = new System.Resources.ResXResourceReader(cargoPath))
                    {
                        foreach (System.Collections.DictionaryEntry entry in resxReader)
                        {
                            ret.Result.Cargo.Add(entry.Key.ToString(), entry.Value.ToString());
                        }
                    }
                }


                #endregion

                #region Garage Information
                string garagePath = svContext.Server.MapPath(string.Format("/Languages/{0}/GarageResources.resx", language.ToUpper()));
                DateTime garageModifiedTime = System.IO.File.GetLastWriteTime(garagePath);

                // Garage is the last section read. An exception in any earlier section skips every
                // section after it.
                if ((dateCriteria.HasValue && dateCriteria < garageModifiedTime) || dateCriteria == null)
                {
                    ret.Result.Garage = new AjaxDictionary<string, object>();

                    using (System.Resources.ResXResourceReader resxReader = new System.Resources.ResXResourceReader(garagePath))
                    {
                        foreach (System.Collections.DictionaryEntry entry in resxReader)
                        {
                            ret.Result.Garage.Add(entry.Key.ToString(), entry.Value.ToString());
                        }
                    }
                }
                #endregion
            }
            catch (Exception ex)
            {
                // Sections filled before the exception stay in Result alongside the error status.
                ret.SystemError(ex);
            }

            #endregion

            // Criteria is stamped with the server's current local time, in the same format this
            // method parses. The stamp is set even after an error, and the client can send it back
            // to receive only files changed later.
            ret.Result.Criteria = DateTime.Now.ToString("yyyy-MM-dd HH:mm:ss");

            return ret;
        }

        /// <summary>
        /// Health probe that returns "ok" when the car type query returns at least one row and
        /// "false" when it returns none. It has no try/catch and no _authenStatus check, so
        /// exceptions from the query propagate to the caller.
        /// </summary>
        public string CheckServiceDatabase()
        {
            var carTypeLogic = new ClaimDi.Business.Master.CarTypeLogic();
            return carTypeLogic.GetCarTypes(null).Count > 0 ? "ok" : "false";
        }
    }
}
