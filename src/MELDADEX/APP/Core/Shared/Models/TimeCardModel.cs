using System;

namespace MELDADEX.APP.Core.Shared.Models
{
    /// <summary>
    /// A recorded time card of a cashier.
    /// </summary>
    public class TimeCardModel
    {
        /// <summary>Id of the record.</summary>
        public int Id { get; set; }

        /// <summary>When it was recorded.</summary>
        public DateTimeOffset CreatedDate { get; set; }

        /// <summary>Register it was recorded at.</summary>
        public int TerminalId { get; set; }

        /// <summary>Who recorded it.</summary>
        public string CreatedBy { get; set; }

        /// <summary>Login of the cashier.</summary>
        public string UserLogin { get; set; }

        /// <summary>Name of the cashier.</summary>
        public string UserName { get; set; }

        /// <summary>Password of the cashier.</summary>
        public string Password { get; set; }

        /// <summary>E-mail of the cashier.</summary>
        public string UserEmail { get; set; }

        /// <summary>The cashier's id in the online HR service.</summary>
        public string UserOnlineHRID { get; set; }

        /// <summary>Whom the cashier reports to.</summary>
        public string UserReportTo { get; set; }

        /// <summary>Department of the cashier.</summary>
        public string UserDeptID { get; set; }

        /// <summary>What recorded the time card.</summary>
        public string TimeCardEntity { get; set; }

        /// <summary>Whether the cashier clocked in (not out).</summary>
        public bool IsIn { get; set; }

        /// <summary>Whether the record is active.</summary>
        public bool IsActive { get; set; }

        /// <summary>Whether it is distributed to the customer service.</summary>
        public bool Distribution { get; set; }

        /// <summary>Whether the cashier was cashing cheques.</summary>
        public bool CashingCheque { get; set; }
    }
}
