/*
 * Maps a PlannedJob's JobStatus to one of four button templates held in the base class. Items that
 * are not a PlannedJob, and statuses outside the four cases, get the default DataTemplateSelector
 * result.
 */
using System.Windows;
using System.Windows.Controls;
using Sage.PL.Reports.Model;
using Sage.PL.Reports.Model.DataLayer.Job;

namespace Sage.PL.Reports.App.Utils
{
    /// <summary>
    /// Chooses a planned job's action button by status: start, go to, or finish the operation.
    /// Completed jobs get EmptyView.
    /// </summary>
    public class ButtonTemplateSelector : ButtonTemplateSelectorBase
    {
        public override DataTemplate SelectTemplate(object item, DependencyObject container)
        {
            if (item is PlannedJob plannedJob)
            {
                switch (plannedJob.JobStatus)
                {
                    case JobStatus.Planned:
                        return StartOperationButton;

                    case JobStatus.Started:
                        return GoToOperationButton;

                    case JobStatus.Stopped:
                        return FinishOperationButton;

                    case JobStatus.Completed:
                        return EmptyView;
                }
            }
            // Reached for items that are not a PlannedJob and for any JobStatus value the switch
            // does not list.
            return base.SelectTemplate(item, container);
        }
    }

    /// <summary>
    /// Holds only the four template slots and inherits SelectTemplate unchanged; the status-based
    /// choice is made in ButtonTemplateSelector.
    /// </summary>
    public class ButtonTemplateSelectorBase : DataTemplateSelector
    {
        public DataTemplate EmptyView { get; set; }
        public DataTemplate FinishOperationButton { get; set; }
        public DataTemplate GoToOperationButton { get; set; }
        public DataTemplate StartOperationButton { get; set; }
    }
}
