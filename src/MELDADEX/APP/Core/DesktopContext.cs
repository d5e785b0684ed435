using MELDADEX.APP.Admin.Core;
using MELDADEX.APP.BO;
using MELDADEX.APP.Common;
using MELDADEX.APP.Core.Shared;
using MELDADEX.APP.DB;
using MELDADEX.RMS.BO;
using System.Collections.Generic;

namespace MELDADEX.APP.Core
{
    /// <summary>
    /// The business context of the store manager: the store database and the signed-in cashier.
    /// </summary>
    public class DesktopContext : IBusinessContext, IDatabaseContext, IContextManager
    {
        private ContextAccessManagerRms access;

        private DesktopContext(string title, rrConfigDatabase database)
        {
            this.Descriptor = new ContextDescriptor(title, ContextTypeEnum.Database);
            this.Database = database;
        }

        /// <summary>
        /// Signs in a cashier on the database of the settings. A database without the program's
        /// tables gets them first. Registers the session and the cashier's access.
        /// </summary>
        /// <param name="title">Title of the context</param>
        /// <param name="coreNumber">Number of the core module</param>
        /// <param name="cashierNumber">Number of the cashier</param>
        public static DesktopContext SignIn(string title, int coreNumber, int cashierNumber)
        {
            var context = new DesktopContext(title, AppSettings.Database);
            if (!DatabaseManager.HasSchema(context.Database.ConnectionString))
                DatabaseManager.Check(context, DatabaseAccessType.BackOffice, new List<int>(), coreNumber);

            context.access = new ContextAccessManagerRms(context.Database.ConnectionString, cashierNumber);
            ServiceProvider.Instance.RegisterService(typeof(ApplicationSession), new ApplicationSession());
            ServiceProvider.Instance.RegisterService(typeof(ContextAccessManager), context.access);
            return context;
        }

        /// <inheritdoc/>
        public ContextDescriptor Descriptor { get; }

        /// <inheritdoc/>
        public ContextAccessManager Access => access;

        /// <inheritdoc/>
        public rrConfigDatabase Database { get; }

        /// <inheritdoc/>
        public bool StartAsStoreAdmin => access._Cashier == null;

        /// <summary>
        /// Clears the cached cashier and rights, so they are read again.
        /// </summary>
        public void Clear()
        {
            access.Reload();
        }
    }
}
