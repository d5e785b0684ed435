using MELDADEX.APP.BO;
using MELDADEX.APP.Forms;

namespace MELDADEX.APP.Core.Shared
{
    /// <summary>
    /// The manager handed to a module that works with remote data: it passes every call on to the
    /// application's manager.
    /// </summary>
    public class RemoteApplicationManager : IModuleManager
    {
        private readonly IModuleManager manager;

        /// <summary>
        /// Creates the manager over the application's manager.
        /// </summary>
        public RemoteApplicationManager(IModuleManager manager)
        {
            this.manager = manager;
        }

        /// <inheritdoc/>
        public IBusinessContext Context => manager.Context;

        /// <inheritdoc/>
        public IMDIController Controller => manager.Controller;

        /// <inheritdoc/>
        public void Execute(string key, string param, object filters = null)
        {
            manager.Execute(key, param, filters);
        }
    }
}
