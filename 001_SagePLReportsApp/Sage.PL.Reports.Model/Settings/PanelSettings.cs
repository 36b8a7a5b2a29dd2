/*
 * Maps the panel's single settings row: each bool switches one panel behaviour, and the three
 * enums pick how BOM items are captioned, the screen ratio and the layout of the worker's
 * operations.
 */
namespace Sage.PL.Reports.Model.Settings
{
    /// <summary>
    /// The panel's settings in a firm database (MF.ProductionPanelSettings, one row).
    /// </summary>
    public class PanelSettings
    {
        public int ID { get; set; }

        public bool AllowMultiSession { get; set; }

        public bool AskForProductLabelPrint { get; set; }

        public bool AutomaticLogoutAfterOperationStart { get; set; }

        public bool CanSelectUnassignedMachines { get; set; }

        public bool CanStartNewOperationWhenPrecedesorIsNotFinished { get; set; }

        public bool HideGoodAndBadQuantityFields { get; set; }

        public bool RequireGoodOrBadQuantity { get; set; }

        public bool RequireNotes { get; set; }

        public bool ShowTaskBar { get; set; }

        public bool UseOleAutomationIntegration { get; set; }

        public bool WorkWithExternalKeyboard { get; set; }

        public bool WorkWithMouse { get; set; }

        /// <summary>
        /// A new instance defaults to ItemName, Ratio16_9 and Grid, because those are the first
        /// members of their enums.
        /// </summary>
        public PresentationBomItem PresentationBomItem { get; set; }

        public Resolution Resolution { get; set; }

        public UserOperationsViewType UserOperationsViewType { get; set; }
    }
}
