using System;
using System.Windows;

namespace Sage.PL.Reports.Common.ExceptionHandling
{
    /// <summary>
    /// Reports exceptions that no caller can catch, such as those of a command started by a
    /// button, so that they are shown to the worker instead of ending the program.
    /// </summary>
    public static class ExceptionHandler
    {
        public static void Handle(Exception exception)
        {
            MessageBox.Show(exception.Message);
        }
    }
}
