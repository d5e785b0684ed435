namespace MELDADEX.RMS.BO
{
    /// <summary>
    /// Names of the rights that the store manager checks.
    /// </summary>
    public static class ManagerRights
    {
        /// <summary>Change the store's configuration.</summary>
        public const string MANAGE_CONFIGURATION = "MANAGE_CONFIGURATION";

        /// <summary>Rights of the reports.</summary>
        public static class Reports
        {
            /// <summary>Run the active reports.</summary>
            public const string ACTIVE_REPORTS = "ACTIVE_REPORTS";

            /// <summary>Run the sharp shooter reports.</summary>
            public const string SHARP_SHOOTER_REPORTS = "SHARP_SHOOTER_REPORTS";

            /// <summary>Run the queries.</summary>
            public const string QUERIES_REPORTS = "QUERIES_REPORTS";

            /// <summary>Rights of the standard reports.</summary>
            public static class Standard
            {
                /// <summary>Rights of the sales reports.</summary>
                public static class Sales
                {
                    /// <summary>Rights of the sales summary reports.</summary>
                    public static class SummarySales
                    {
                        /// <summary>Daily sales by supplier.</summary>
                        public const string RPT_DAILY_SALES_BY_SUPP = "RPT_DAILY_SALES_BY_SUPP";
                    }
                }

                /// <summary>Rights of the quote and order reports.</summary>
                public static class Quotes_Orders
                {
                    /// <summary>Backorder summary.</summary>
                    public const string RPT_BACKORDER_SUMMARY = "RPT_BACKORDER_SUMMARY";

                    /// <summary>Backorders in detail.</summary>
                    public const string RPT_BACKORD_DETAILED = "RPT_BACKORD_DETAILED";
                }
            }
        }

        /// <summary>Rights of the setup.</summary>
        public static class Setup
        {
            /// <summary>Rights of the customer setup.</summary>
            public static class Customer
            {
                /// <summary>Rights of the accounts receivable setup.</summary>
                public static class AccountReceivable
                {
                    /// <summary>Import customers with the wizard.</summary>
                    public const string IMPORT_RMS_CUSTOMER_WIZARD = "IMPORT_RMS_CUSTOMER_WIZARD";
                }
            }
        }
    }
}
