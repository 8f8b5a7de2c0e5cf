/*
 * Checks an object against its data-annotation attributes and collects the failures into one
 * result instead of throwing; also parses text as a date in one exact format.
 */
using System;
using System.Collections.Generic;
using System.ComponentModel.DataAnnotations;
using System.Globalization;
using System.Linq;

namespace Anywhere2Go.Library
{
    public class EntityValidationResult
    {
        public List<ValidationResult> Errors { get; set; }
        public bool HasError => Errors.Count > 0;
        public string HasErrorMessage => string.Join(" ", Errors.Select(e => e.ErrorMessage));
    }

    public static class DataAnnotation
    {
        public static EntityValidationResult ValidateEntity<T>(T entity)
        {
            var errors = new List<ValidationResult>();
            // The final true checks every attribute on the object, not only Required ones.
            Validator.TryValidateObject(entity, new ValidationContext(entity, null, null), errors, true);
            return new EntityValidationResult { Errors = errors };
        }
    }

    public static class DateExtension
    {
        public static DateTime? ConvertStringToDateTime(string value, string format)
        {
            DateTime date;
            // Text that does not fit the format exactly, such as a one-digit month against MM,
            // gives null rather than an exception.
            if (DateTime.TryParseExact(value, format, CultureInfo.InvariantCulture, DateTimeStyles.None, out date))
                return date;
            return null;
        }
    }
}
