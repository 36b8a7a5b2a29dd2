namespace Sage.PL.Reports.Model.Utils
{
    /// <summary>
    /// An entry of the selection screen: its text and the object it stands for.
    /// </summary>
    public class SelectionItem
    {
        public SelectionItem(string text, object objectData, bool isSelected)
        {
            Text = text;
            ObjectData = objectData;
            IsSelected = isSelected;
        }

        public string Text { get; }

        public object ObjectData { get; }

        /// <summary>
        /// The entry is the current choice.
        /// </summary>
        public bool IsSelected { get; }
    }
}
