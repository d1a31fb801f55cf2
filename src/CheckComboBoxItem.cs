using System.Windows.Forms;

namespace RALMEDEX.Utilities
{
    /// <summary>
    /// provides mechanism that facilitates creation of combobox item with a "checkable"
    /// structural mechanism that can be tied to state "checks"
    /// </summary>
    public class CheckComboBoxItem
    {
        private bool _checkState;
        private object _tag = null;
        private string _text = "";

        /// <summary>
        /// Constructor.
        /// </summary>
        /// <param name="text">string for display of this item</param>
        /// <param name="initialCheckState">initial check state of the item</param>
        public CheckComboBoxItem(string text, bool initialCheckState)
        {
            _checkState = initialCheckState;
            _text = text;
        }

        /// <summary>
        /// Represents the check state of the item, whether it has been "checked" or not
        /// </summary>
        public bool CheckState
        {
            // Plain field storage. Nothing is raised when the check state changes, so the owning
            // control must refresh itself.
            get { return _checkState; }
            set { _checkState = value; }
        }

        /// <summary>
        /// Represents the textual property of the item, appears on rendering of the combobox
        /// </summary>
        public string Text
        {
            get { return _text; }
            set { _text = value; }
        }

        /// <summary>
        /// Represents the tag property of the item, arbitrary metadata property
        /// </summary>
        public object Tag
        {
            get { return _tag; }
            set { _tag = value; }
        }

        /// <summary>
        /// Gets the fixed combo box caption
        /// </summary>
        /// <returns></returns>
        public override string ToString()
        {
            // Every item returns this same caption, so a control that renders items through
            // ToString shows it for each entry. Text must be read explicitly to show the item's
            // own label.
            return "Select Options";
        }

    }
}
