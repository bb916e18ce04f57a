/*
 * Checks email addresses with a regular expression and supplies the localized text to show when
 * the check fails.
 */
using System.Text.RegularExpressions;

namespace SysaDex.Portable.Helpers
{
    public class EmailValidator : IValidationRule<string>
    {
        private const string pattern = @"^([\w\.\-]+)@([\w\-]+)((\.[\w\-]+)*(\.(\w){2,}))$";

        #region IValidationRule implementation
        public string Description
        {
            get
            {
                return MyResourcesX.Resources.DIRECCION_DE_CORREO_INCORRECTA_045;
            }
        }

        public bool Validate(string value)
        {
            // Null or empty input counts as invalid without reaching the regex.
            if (string.IsNullOrEmpty(value))
            {
                return false;
            }

            var regex = new Regex(pattern, RegexOptions.IgnoreCase);
            return regex.IsMatch(value);
        }
        #endregion
    }
}
