using MELDADEX.APP.Core.Shared.Models;
using System;

namespace MELDADEX.APP.Core.Shared
{
    /// <summary>
    /// The signed-in session; tells its listeners what changed in it.
    /// </summary>
    public class ApplicationSession
    {
        /// <summary>
        /// Raised once the cashier's time card has been recorded.
        /// </summary>
        public event EventHandler<TimeCardModel> onTimeCardEditedAfter;

        /// <summary>
        /// Raises <see cref="onTimeCardEditedAfter"/> with the recorded time card.
        /// </summary>
        public void RaiseEvent_onTimeCardEditedAfter(TimeCardModel timeCard)
        {
            onTimeCardEditedAfter?.Invoke(this, timeCard);
        }
    }

    /// <summary>
    /// What the signed-in user may do.
    /// </summary>
    public abstract class ContextAccessManager
    {
        /// <summary>
        /// Whether the user administers the store.
        /// </summary>
        public abstract bool IsAdmin { get; }

        /// <summary>
        /// Whether the user holds a right.
        /// </summary>
        public abstract bool Probe(string right);
    }

    /// <summary>
    /// A business context over a database.
    /// </summary>
    public interface IDatabaseContext
    {
        /// <summary>
        /// Settings of the database.
        /// </summary>
        MELDADEX.APP.Admin.Core.rrConfigDatabase Database { get; }
    }
}
