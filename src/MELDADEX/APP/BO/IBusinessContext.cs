using MELDADEX.APP.Core.Shared;

namespace MELDADEX.APP.BO
{
    /// <summary>
    /// Business context that the modules of the application share.
    /// </summary>
    public interface IBusinessContext
    {
        /// <summary>
        /// Describes the context: its title and kind.
        /// </summary>
        ContextDescriptor Descriptor { get; }

        /// <summary>
        /// What the signed-in user may do.
        /// </summary>
        ContextAccessManager Access { get; }

        /// <summary>
        /// Whether the sign-in found no cashier to start as, so the store must be set up first.
        /// </summary>
        bool StartAsStoreAdmin { get; }
    }

    /// <summary>
    /// A context that keeps caches which can be cleared.
    /// </summary>
    public interface IContextManager
    {
        /// <summary>
        /// Clears the context's caches.
        /// </summary>
        void Clear();
    }

    /// <summary>
    /// A context that holds a remote connection, closed with the application.
    /// </summary>
    public interface IRemoteContextManager
    {
        /// <summary>
        /// Closes the remote connection.
        /// </summary>
        void Close();
    }
}
