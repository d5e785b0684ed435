// Stand-in for the Infragistics UltraButton and UltraSplitter controls.
using System.Windows.Forms;

namespace Infragistics.Win.Misc
{
    /// <summary>A push button.</summary>
    public class UltraButton : Button
    {
    }

    /// <summary>A splitter that keeps whether it is collapsed.</summary>
    public class UltraSplitter : Splitter
    {
        /// <summary>Gets or sets whether the splitter is collapsed (kept; nothing is hidden).</summary>
        public bool Collapsed { get; set; }
    }
}
