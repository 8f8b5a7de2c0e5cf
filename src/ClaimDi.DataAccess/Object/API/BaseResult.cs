/*
 * Wraps every API payload in one envelope holding a status code, a message in Thai and English, an
 * optional system error text and the result. A new result counts as success. Unauthorized,
 * SystemError and Fail overwrite the status and message but leave Result as it is. AjaxDictionary
 * lets a set of named values be written as a single object.
 */
using System;
using System.Collections.Generic;
using System.Runtime.Serialization;

namespace ClaimDi.DataAccess.Object.API
{
    public class BaseResult<T>
    {
        public string StatusCode { get; set; } = "200";
        public string Message { get; set; } = "สำเร็จ (Success)";
        public string SystemErrorMessage { get; set; }
        public T Result { get; set; }

        public void Unauthorized()
        {
            StatusCode = "401";
            Message = "ไม่สามารถอนุญาติให้ใช้งานในระบบ กรุณารับรองสิทธิ์ก่อนการใช้งาน (You don't have authorized. Please contact the support team to request the permission.";
        }

        public void SystemError(Exception ex)
        {
            StatusCode = "500";
            Message = "พบข้อผิดพลาด กรุณาติดต่อผู้ดูแลระบบ (System Error. Please contact system admin.)";
            SystemErrorMessage = ex.Message;
        }

        /// <summary>
        /// Returns the same instance so a method can fail and return in one statement, as in return
        /// ret.Fail("404", NotFound).
        /// </summary>
        public BaseResult<T> Fail(string statusCode, string message)
        {
            StatusCode = statusCode;
            Message = message;
            return this;
        }
    }

    /// <summary>A dictionary that is written as one JSON object, its keys as the object's names.</summary>
    [Serializable]
    public class AjaxDictionary<TKey, TValue> : ISerializable
    {
        private readonly Dictionary<TKey, TValue> _dictionary = new Dictionary<TKey, TValue>();

        public AjaxDictionary()
        {
        }

        protected AjaxDictionary(SerializationInfo info, StreamingContext context)
        {
        }

        public void Add(TKey key, TValue value)
        {
            // A duplicate key throws here, as Dictionary.Add does, so each name appears once in
            // the written object.
            _dictionary.Add(key, value);
        }

        public void GetObjectData(SerializationInfo info, StreamingContext context)
        {
            foreach (var entry in _dictionary)
            {
                // Names come from the key's ToString, so distinct keys must also give distinct
                // strings.
                info.AddValue(entry.Key.ToString(), entry.Value);
            }
        }
    }

    public class K4KResult
    {
        public bool IsValid { get; set; }
        public string Reason { get; set; }
    }
}
