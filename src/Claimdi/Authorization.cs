/*
 * Holds the authorization flag and language that service classes inherit, both set per instance
 * from request headers. Authorize sets _authenStatus true only when the app_key header equals one
 * of two fixed values and secret_key equals Configurator.ClaimdiSecurityKey. GetLanguageCode
 * replaces _language with the language header when one is present. CarInfo and ILertU call these
 * methods from their constructors, before any operation reads the fields.
 */
using System;
using System.Web;
using System.ServiceModel.Activation;
using System.ServiceModel.Web;
using ClaimDi.DataAccess;
using Anywhere2Go.Library;
using ClaimDi.DataAccess.Object.API;
using ClaimDi.Business;
using System.Security.Cryptography;

namespace Claimdi.WCF.Consumer
{
    public class Authorization
    {
        /// <summary>
        /// Starts as true and keeps that value until Authorize runs.
        /// </summary>
        public bool _authenStatus = true;
        public string _language = "TH";

        public void Authorize()
        {
            HttpContext context = HttpContext.Current;
            System.Collections.Specialized.NameValueCollection header = context.Request.Headers;
            string app_key = header.Get("app_key");
            string secret_key = header.Get("secret_key");

            // Both accepted app keys are checked against the same configured secret.
            if (app_key == "APP_KEY_PLACEHOLDER_1")
            {
                if (secret_key == Configurator.ClaimdiSecurityKey)
                {
                    _authenStatus = true;
                }

                else
                {
                    _authenStatus = false;
                }
            }
            else if (app_key == "APP_KEY_PLACEHOLDER_2")
            {
                if (secret_key == Configurator.ClaimdiSecurityKey)
                {
                    _authenStatus = true;
                }

                else
                {
                    _authenStatus = false;
                }
            }
            else
            {
                // Any other app_key, including a missing header (null), leaves the request
                // unauthorized.
                _authenStatus = false;
            }
            
        }

        public void GetLanguageCode()
        {
            HttpContext context = HttpContext.Current;
            System.Collections.Specialized.NameValueCollection header = context.Request.Headers;
            string language = header.Get("language");
            // A null or empty header keeps the "TH" default; any other value is stored as sent, so
            // "en" stays "en".
            if (!String.IsNullOrEmpty(language))
            {
                _language = language;
            }
        }
    }
}
