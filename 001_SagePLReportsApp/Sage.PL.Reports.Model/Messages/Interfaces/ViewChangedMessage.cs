namespace Sage.PL.Reports.Model.Messages.Interfaces
{
    /// <summary>
    /// Sent by the navigation when the shown screen changes.
    /// </summary>
    public class ViewChangedMessage
    {
        public ViewChangedMessage(bool isLogin)
        {
            IsLogin = isLogin;
        }

        /// <summary>
        /// The new screen is the login screen.
        /// </summary>
        public bool IsLogin { get; }
    }
}
