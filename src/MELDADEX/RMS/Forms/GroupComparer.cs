using Infragistics.Win.UltraWinExplorerBar;
using System.Collections;

namespace MELDADEX.RMS.Forms
{
    /// <summary>
    /// Orders the navigation groups: the modules' groups by their number, then the others by key.
    /// </summary>
    public class GroupComparer : IComparer
    {
        /// <inheritdoc/>
        public int Compare(object x, object y)
        {
            string first = ((UltraExplorerBarGroup)x).Key, second = ((UltraExplorerBarGroup)y).Key;
            bool firstIsModule = int.TryParse(first, out int firstNumber), secondIsModule = int.TryParse(second, out int secondNumber);

            if (firstIsModule && secondIsModule)
                return firstNumber.CompareTo(secondNumber);
            if (firstIsModule != secondIsModule)
                return firstIsModule ? -1 : 1;
            return string.CompareOrdinal(first, second);
        }
    }
}
