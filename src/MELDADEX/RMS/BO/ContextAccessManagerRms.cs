using MELDADEX.APP.Core.Shared;
using MELDADEX.APP.DB;
using System.Collections.Generic;
using System.Data;
using System.Linq;

namespace MELDADEX.RMS.BO
{
    /// <summary>
    /// A cashier of the store.
    /// </summary>
    public class Cashier
    {
        /// <summary>Id of the cashier's record.</summary>
        public int Id { get; set; }

        /// <summary>Name of the cashier.</summary>
        public string Name { get; set; }

        /// <summary>Role of the cashier.</summary>
        public int RoleId { get; set; }

        /// <summary>Whether the cashier administers the store.</summary>
        public bool IsAdmin { get; set; }
    }

    /// <summary>
    /// What the signed-in cashier may do, as the store database says.
    /// </summary>
    public class ContextAccessManagerRms : ContextAccessManager
    {
        private readonly string connectionString;
        private readonly int cashierNumber;
        private Dictionary<string, bool> rights = new Dictionary<string, bool>();

        /// <summary>
        /// Signs in the cashier with the given number: loads the cashier and its rights.
        /// </summary>
        public ContextAccessManagerRms(string connectionString, int cashierNumber)
        {
            this.connectionString = connectionString;
            this.cashierNumber = cashierNumber;
            Reload();
        }

        /// <summary>
        /// The signed-in cashier, or null when the database has no cashier with that number.
        /// </summary>
        public Cashier _Cashier { get; private set; }

        /// <summary>
        /// Id of the cashier's record.
        /// </summary>
        public int UserID => _Cashier.Id;

        /// <summary>
        /// Role of the cashier.
        /// </summary>
        public int ManagerRoleID => _Cashier.RoleId;

        /// <inheritdoc/>
        public override bool IsAdmin => _Cashier.IsAdmin;

        /// <summary>
        /// Whether the cashier holds the right; an administrator holds every right.
        /// </summary>
        public override bool Probe(string right)
        {
            return IsAdmin || rights.ContainsKey(right);
        }

        /// <summary>
        /// Whether the cashier holds the right only to view.
        /// </summary>
        public bool CheckHasViewOnlyAccess(string right)
        {
            return rights.TryGetValue(right, out bool viewOnly) && viewOnly;
        }

        /// <summary>
        /// Loads the cashier and its rights again from the database.
        /// </summary>
        public void Reload()
        {
            DataRow row = Sql.Table(connectionString, "SELECT id, name, role_id, is_admin FROM cashier WHERE number = @number",
                "@number", cashierNumber).AsEnumerable().FirstOrDefault();
            _Cashier = row == null ? null : new Cashier
            {
                Id = row.Field<int>("id"),
                Name = row.Field<string>("name"),
                RoleId = row.Field<int>("role_id"),
                IsAdmin = row.Field<bool>("is_admin")
            };
            if (_Cashier == null)
                return;

            rights = Sql.Table(connectionString, "SELECT right_name, view_only FROM cashier_right WHERE cashier_id = @id", "@id", _Cashier.Id)
                .AsEnumerable().ToDictionary(right => right.Field<string>("right_name"), right => right.Field<bool>("view_only"));
        }
    }
}
