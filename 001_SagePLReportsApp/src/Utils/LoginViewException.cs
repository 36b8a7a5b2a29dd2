/*
 * An exception type with the three standard constructors and no added members or behavior.
 */
using System;

namespace Sage.PL.Reports.App.Utils
{
    public class LoginViewException : Exception
    {
        public LoginViewException()
        {}

        public LoginViewException(string message) : base(message)
        {}

        public LoginViewException(string message, Exception inner) : base(message, inner)
        {}
        
    }
}
