namespace Sage.PL.Reports.DialogBox
{
    /// <summary>
    /// Makes a dialog fade out and close by itself.
    /// </summary>
    public class FadeOptions
    {
        /// <summary>
        /// Seconds from showing to closed.
        /// </summary>
        public double FadeTime { get; set; }
    }
}
