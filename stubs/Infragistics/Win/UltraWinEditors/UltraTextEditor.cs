// Stand-in for the Infragistics UltraTextEditor control.
using System;
using System.Windows.Forms;

namespace Infragistics.Win.UltraWinEditors
{
    /// <summary>A text box that raises <see cref="ValueChanged"/> whenever its text changes.</summary>
    public class UltraTextEditor : TextBox
    {
        /// <summary>Raised after the text changes.</summary>
        public event EventHandler ValueChanged;

        /// <summary>Raises TextChanged, then <see cref="ValueChanged"/>.</summary>
        protected override void OnTextChanged(EventArgs e)
        {
            base.OnTextChanged(e);
            ValueChanged?.Invoke(this, EventArgs.Empty);
        }
    }
}
