using Infragistics.Win.UltraWinTree;

namespace MELDADEX.POP
{
    /// <summary>
    /// The purchase order reports of the store manager.
    /// </summary>
    public static class ModuleContext
    {
        /// <summary>
        /// A tree of the purchase order reports, each node keyed by its report.
        /// </summary>
        public static UltraTree GetPOPReports()
        {
            var tree = new UltraTree();
            UltraTreeNode orders = tree.Nodes.Add("PO", "Purchase Orders");
            orders.Nodes.Add("PO_SUMMARY", "Purchase Order Summary");
            orders.Nodes.Add("PO_DETAILED", "Purchase Orders Detailed");
            UltraTreeNode receiving = tree.Nodes.Add("RCV", "Receiving");
            receiving.Nodes.Add("RCV_SUMMARY", "Receiving Summary");
            receiving.Nodes.Add("RCV_DETAILED", "Receivings Detailed");
            return tree;
        }
    }
}
