using System.Linq;

namespace BoardSharedStructures.Security
{
    public static class SecurityServiceUtils
    {
        /// <summary>
        /// The shortest password that the policy accepts.
        /// </summary>
        public const int MinPasswordLength = 8;

        /// <summary>
        /// True when the password follows the policy: at least MinPasswordLength characters, with an upper-case letter,
        /// a lower-case letter and a digit. Otherwise false, and errorMessage says what the policy asks.
        /// </summary>
        public static bool CheckPasswordComplexity(string password, ref string errorMessage)
        {
            if (password != null && password.Length >= MinPasswordLength
                && password.Any(char.IsUpper) && password.Any(char.IsLower) && password.Any(char.IsDigit))
            {
                return true;
            }

            errorMessage = string.Format("The password must be at least {0} characters long and contain an upper-case letter, a lower-case letter and a digit.", MinPasswordLength);
            return false;
        }
    }
}
