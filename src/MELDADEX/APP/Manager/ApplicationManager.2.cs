using MELDADEX.APP.Forms;
using System.Collections;
using System.Collections.Generic;

namespace MELDADEX.APP.Manager
{
    /// <summary>
    /// Represents a manager for the application, implementing the IModuleManager interface and IEnumerable for iteration over module contexts.
    /// </summary>
    public partial class ApplicationManager : IModuleManager, IEnumerable<IModuleContext>, IEnumerable
    {
        /// <summary>
        /// Iterates over the contexts of the loaded modules.
        /// </summary>
        public IEnumerator<IModuleContext> GetEnumerator()
        {
            // This runs lazily: modules is read only when the caller starts iterating, and
            // contexts come back in the order modules.Values yields them.
            foreach (IModuleContext context in modules.Values)
            {
                yield return context;
            }
        }
    }
}
