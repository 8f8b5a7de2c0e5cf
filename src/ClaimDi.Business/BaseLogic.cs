using Anywhere2Go.Library;
using ClaimDi.DataAccess.Object.API;
using System;
using System.IO;
using System.Net.Mail;
using MailConfigurator = Anywhere2Go.DataAccess.Object.Configurator;

namespace ClaimDi.Business
{
    public abstract class BaseLogic
    {
        protected readonly string _language;

        protected BaseLogic(string language)
        {
            _language = language;
        }

        /// <summary>The column of a master item's name in the language the logic was made with.</summary>
        protected string NameColumn => string.Equals(_language, "en", StringComparison.OrdinalIgnoreCase) ? "NameEn" : "NameTh";

        /// <summary>Sets 405 and the validation message on the result when a required field is missing.</summary>
        protected static bool IsInvalid<T>(BaseResult<T> ret, object request)
        {
            EntityValidationResult validation = DataAnnotation.ValidateEntity(request);
            if (validation.HasError)
                ret.Fail("405", validation.HasErrorMessage);
            return validation.HasError;
        }

        /// <summary>True when a row was changed, else the given failure.</summary>
        protected static BaseResult<bool?> Done(BaseResult<bool?> ret, int rows, string statusCode, string message)
        {
            if (rows == 0)
                return ret.Fail(statusCode, message);
            ret.Result = true;
            return ret;
        }

        /// <summary>Writes the mail into the mail folder of the settings.</summary>
        protected static void SendMail(string to, string subject, string body)
        {
            Directory.CreateDirectory(MailConfigurator.MailFolder);
            using (var client = new SmtpClient { DeliveryMethod = SmtpDeliveryMethod.SpecifiedPickupDirectory, PickupDirectoryLocation = MailConfigurator.MailFolder })
            using (var message = new MailMessage(MailConfigurator.MailFrom, to, subject, body))
            {
                client.Send(message);
            }
        }
    }

    public class AuthenToken
    {
        public BaseResult<string> GetToken(string userKey, string appKey, string password)
        {
            var ret = new BaseResult<string>();
            if (userKey != DataAccess.Configurator.ApiUserKey || appKey != DataAccess.Configurator.ApiAppKey || password != DataAccess.Configurator.ApiPassword)
                return ret.Fail("401", "รหัสผ่านไม่ถูกต้อง (Wrong user key, app key or password.)");
            ret.Result = DataAccess.Configurator.ClaimdiSecurityKey;
            return ret;
        }
    }
}
