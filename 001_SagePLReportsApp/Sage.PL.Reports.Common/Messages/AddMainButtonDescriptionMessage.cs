namespace Sage.PL.Reports.Common.Messages
{
    /// <summary>
    /// Sent (e.g. by an external module) to add a tile to the main menu.
    /// </summary>
    public class AddMainButtonDescriptionMessage
    {
        public ButtonDescription ButtonDescription { get; set; }
    }
}
