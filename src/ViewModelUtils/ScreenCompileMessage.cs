using System.Collections.Generic;

namespace ViewModelUtils
{
    /// <summary>
    /// Sent before a mobile screen is saved: the validators that receive it add the errors they find.
    /// </summary>
    public class ScreenCompileMessage
    {
        private readonly List<ScreenCompileError> _errors = new List<ScreenCompileError>();

        public List<ScreenCompileError> Errors
        {
            get { return _errors; }
        }
    }

    public class ScreenCompileError
    {
        /// <summary>
        /// True when the error keeps the screen from being saved.
        /// </summary>
        public bool CriticalError { get; set; }

        public string ErrorMessage { get; set; }
    }
}
