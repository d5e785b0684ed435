/*
 * The main MDI window of the manager application, which labels its ribbon, menus and report trees
 * and turns a selected report node into a form key that it hands to applicationManager.Execute.
 * The constructor builds the controls, loads settings and wires the tree, explorer bar and resize
 * handlers. ApplyMenuLabels reads rmsAccessManager to enable or disable rights-gated report nodes,
 * and OnReportSelected skips any node left disabled. BuildAccountNodes creates the account node
 * keys that OnAccountSelected maps to form keys in modules 100 and 110. Both selection handlers,
 * and GenerateItemMoveHistoryActiveReport, call through applicationManager without a null check,
 * so it must be assigned before any of them runs.
 */
using System;
using System.ComponentModel;
using System.IO;
using System.Windows.Forms;
using Infragistics.Win.Misc;
using Infragistics.Win.UltraWinEditors;
using Infragistics.Win.UltraWinExplorerBar;
using Infragistics.Win.UltraWinStatusBar;
using Infragistics.Win.UltraWinToolbars;
using Infragistics.Win.UltraWinTabbedMdi;
using Infragistics.Win.UltraWinTree;

using MELDADEX.APP.Forms;
using MELDADEX.APP.Resources;
using MELDADEX.APP.DB;
using MELDADEX.APP.Common;
using MELDADEX.APP.Core.Shared;
using MELDADEX.RMS.BO;
using MELDADEXLicense;
using MELDADEX.RMSPOP.Common;
using MELDADEX.APP.BO;

namespace MELDADEX.APP.Manager
{
    /// <summary>
    /// Main MDI window of the manager application.
    /// </summary>
    public partial class frmMaster : frmBaseMDI
    {
        #region private const string
        /// <summary>
        /// maximum width of a panel
        /// </summary>
        private const int MaxPanelWidth = 3000;

        private const string MainMenuKey = "MainMenu";
        private const string FileMenuKey = "FileMenu";
        private const string AppMenuKey = "AppMenu";
        private const string HelpMenuKey = "HelpMenu";
        private const string ItemMoveHistoryReportTitle = "Item Movement History Report";
        /// <summary>
        /// Receives every form key built in this class through Execute. The selection handlers and
        /// GenerateItemMoveHistoryActiveReport dereference it directly, so it has to be set before
        /// a tree node can be selected.
        /// </summary>
        private ApplicationManager applicationManager;
        #endregion private const string

        #region Data Members
        /// <summary>
        /// Contain the object of CommandApplication
        /// </summary>
        private CommandApplication commandApplication = new CommandApplication();
        /// <summary>
        /// variable holds value of the file system watcher
        /// </summary>
        private FileSystemWatcher fileWatcher = new FileSystemWatcher();
        /// <summary>
        /// instance of the Application Menu Builder Class
        /// </summary>
        private ApplicationMenuBuilder menuBuilder;
        /// <summary>
        /// variable holds value of the database server name
        /// </summary>
        private string serverName;
        /// <summary>
        /// variable holds value of the database name
        /// </summary>
        private string databaseName;
        /// <summary>
        /// variable holds value of the start time
        /// </summary>
        private readonly DateTime startTime;
        /// <summary>
        /// variable holds value of the applicationSession
        /// </summary>
        private ApplicationSession applicationSession;
        /// <summary>
        /// variable holds value of the register number
        /// </summary>
        private int registerNumber;
        /// <summary>
        /// variable holds value of the contex access manager object
        /// </summary>
        private ContextAccessManagerRms rmsAccessManager;
        /// <summary>
        /// variable holds the last non-zero width of the explorer bar
        /// </summary>
        private int explorerBarWidth;

        /// <summary>
        /// Suffix added after the "$_#_$" separator in the item movement history request. It starts
        /// empty, so until it is assigned the request's second argument ends with the bare
        /// separator.
        /// </summary>
        private string itemMovementKey = string.Empty;

        /// <summary>
        /// Static, so one cached manager is shared by every frmMaster instance once a lookup has
        /// produced it.
        /// </summary>
        private static ContextAccessManager cachedAccessManager;

        protected ContextAccessManager AccessManager
        {
            get
            {
                // The cast uses "as", so a lookup that returns null or an object of another type
                // leaves the cache null. The service provider is then queried again on the next
                // access instead of keeping a bad result.
                if (cachedAccessManager == null)
                    cachedAccessManager = ServiceProvider.Instance.GetObject(typeof(ContextAccessManager)) as ContextAccessManager;
                return cachedAccessManager;
            }
        }
        #endregion Data Members

        #region Controls
        private IContainer components;
        private UltraToolbarsManager toolbarsManager;
        private UltraToolbarsDockArea topDockArea;
        private UltraToolbarsDockArea leftDockArea;
        private UltraToolbarsDockArea rightDockArea;
        private UltraToolbarsDockArea bottomDockArea;
        private UltraStatusBar statusBar;
        private UltraExplorerBar explorerBar;
        private UltraTabbedMdiManager tabbedMdiManager;
        private Splitter mainSplitter;
        private ImageList imageList;
        private UltraExplorerBarContainerControl explorerContainerOne;
        private UltraExplorerBar reportExplorerBar;
        private UltraExplorerBarContainerControl explorerContainerTwo;
        private UltraExplorerBarContainerControl explorerContainerThree;
        private UltraExplorerBarContainerControl explorerContainerFour;
        private UltraTree accountsTree;
        private UltraTree reportsTree;
        private ImageList treeIcons;
        private SplitContainer mainSplitContainer;
        private UltraButton actionButton;
        private UltraExplorerBar accountsExplorerBar;
        private UltraExplorerBarContainerControl explorerContainerFive;
        private UltraExplorerBarContainerControl explorerContainerSix;
        private UltraTree reportTree;
        private SplitContainer treeSplitContainer;
        private UltraSplitter explorerBarSplitter;
        private UltraTextEditor infoEditor;
        #endregion Controls

        #region Methods
        /// <summary>
        /// This constructor initialises all the components in the fomr
        /// </summary>
        public frmMaster()
        {
            // Must come first, because every statement below reaches controls (the trees, explorer
            // bars, toolbars) that InitializeComponent creates.
            InitializeComponent();
            LoadSettings(ApplicationData.DataPath, "RRAPPManager");

            // Both trees raise AfterSelect into handlers that open a report. Those handlers reset
            // the selection afterwards, so each click on a node is treated as a fresh request.
            this.reportsTree.AfterSelect += new Infragistics.Win.UltraWinTree.AfterNodeSelectEventHandler(this.OnReportSelected);
            this.accountsTree.AfterSelect += new Infragistics.Win.UltraWinTree.AfterNodeSelectEventHandler(this.OnAccountSelected);

            this.reportExplorerBar.GroupExpanding += new GroupExpandingEventHandler(OnReportGroupExpanding);
            this.toolbarsManager.Ribbon.Tabs["HOME"].Caption = AppResource.LBL_HOME;
            // Keeps explorerBarWidth current as the explorer bar is resized.
            this.explorerBar.Resize += new EventHandler(OnExplorerBarResize);
            // Starts with only the second panel of the tree splitter visible.
            treeSplitContainer.Panel1Collapsed = true;
        }

        /// <summary>
        /// This method generate report for item movement
        /// </summary>
        /// <param name="filters">filter object</param>
        public void GenerateItemMoveHistoryActiveReport(object filters = null)
        {
            // The key always uses module 100 with the "R_QRP_" prefix. If the resource text were
            // "Hist", the key would be "100:R_QRP_Hist" and the second argument "Hist$_#_$"
            // followed by itemMovementKey. The filters object, null by default, is passed on
            // unchanged.
            string FormKey = string.Format("{0}:R_QRP_{1}", 100, AppResource.ITEM_MOVE_HIS_REPORT);
            applicationManager.Execute(FormKey, string.Format("{0}$_#_${1}", AppResource.ITEM_MOVE_HIS_REPORT,
                this.itemMovementKey), filters);

        }

        /// <summary>
        /// This method show message into status bar
        /// </summary>
        /// <param name="message">message to be shown</param>
        public void ShowStatusPanel(string message)
        {
            // The panel keyed "FL" gets the same text as its tooltip, so a message too long for
            // the panel can still be read in full by hovering.
            this.statusBar.Panels["FL"].Text = message;
            this.statusBar.Panels["FL"].ToolTipText = message;
        }
        /// <summary>
        /// This method gets invoke when resize event will be fired
        /// </summary>
        /// <param name="sender">object</param>
        /// <param name="e">event parameter</param>
        void OnExplorerBarResize(object sender, EventArgs e)
        {
            // A zero width is ignored so that explorerBarWidth keeps the last visible width. For
            // example, a bar resized to 250 and then to 0 leaves the field at 250.
            if (this.explorerBar.Width == 0) return;
            explorerBarWidth = this.explorerBar.Width;
        }

        /// <summary>
        /// This method localized toolbar converts all text strings with localized one
        /// </summary>       
        private void ApplyMenuLabels()
        {
            // Each tool is looked up by its string key in toolbarsManager, so these keys must
            // match the tool keys set up in the designer.
            this.toolbarsManager.Tools["STORE_CONFIG"].SharedProps.Caption = AppResource.TOOL_CONFIGURATION;
            this.toolbarsManager.Tools["App-Roles"].SharedProps.Caption = AppResource.FRM_APPROLES;
            //visibility property is false because on approles menu option will not be display
            this.toolbarsManager.Tools["App-Roles"].SharedProps.Visible = false;
            this.toolbarsManager.Tools["Login Roles"].SharedProps.Caption = AppResource.FRM_LOGINROLES;

            //visibility property is false because on Loginroles menu option will not be display
            this.toolbarsManager.Tools["Login Roles"].SharedProps.Visible = false;
            // Change Password is relabelled but hidden, like the two role tools above it.
            this.toolbarsManager.Tools["Change Password"].SharedProps.Caption = AppResource.LBL_CHANGE_PASSWORD;
            this.toolbarsManager.Tools["Change Password"].SharedProps.Visible = false;
            this.toolbarsManager.Tools["Register"].SharedProps.Caption = AppResource.LBL_LICENSING;
            this.toolbarsManager.Tools["HelpAbout"].SharedProps.Caption = AppResource.LBL_ABOUT;
            this.toolbarsManager.Tools["EXIT"].SharedProps.Caption = AppResource.TOOL_EXIT;

            //localize Group Title of the Ultra Explorer bar
            this.reportExplorerBar.Groups["GRP_STD"].Text = AppResource.MNU_STANDARD;
            this.reportExplorerBar.Groups["GRP_POP"].Text = AppResource.MNU_PURCHASE;
            this.reportExplorerBar.Groups["GRP_AR"].Text = AppResource.MNU_ACC_RECEV;

            //Tree View Localization
            this.reportsTree.Nodes[0].Text = AppResource.LBL_CUSTOMER;
            // Under the customer group, only the first child node stays visible; the second and
            // third are hidden.
            this.reportsTree.Nodes[0].Nodes[0].Visible = true;
            this.reportsTree.Nodes[0].Nodes[1].Visible = false;
            this.reportsTree.Nodes[0].Nodes[2].Visible = false;

            // The top-level report groups are addressed by position 1 to 7. Reordering the tree's
            // root nodes would therefore put these captions on the wrong groups.
            this.reportsTree.Nodes[1].Text = AppResource.RECEIPTFORMAT_LBL_SALES;
            this.reportsTree.Nodes[2].Text = AppResource.INVOICES_TAB_CAPTION2;
            this.reportsTree.Nodes[3].Text = AppResource.REPORT_GRP_QUOTES_ORDERS;
            this.reportsTree.Nodes[4].Text = AppResource.RECEIPTFORMAT_LBL_LAYAWAY;
            this.reportsTree.Nodes[5].Text = AppResource.MENU_GRP_MISCELLANEOUS;
            this.reportsTree.Nodes[6].Text = AppResource.REPORT_GRP_MEMORISED;
            this.reportsTree.Nodes[7].Text = AppResource.REPORT_GRP_CUSTOM;


            //Setting Sales 
            this.reportsTree.Nodes[1].Nodes[0].Text = AppResource.RPT_SUMMARY_SALES;
            this.reportsTree.Nodes[1].Nodes[1].Text = AppResource.RPT_SUMMARY_TAX;
            this.reportsTree.Nodes[1].Nodes[2].Text = AppResource.RPT_DETAILED_SALES;
            this.reportsTree.Nodes[1].Nodes[3].Text = AppResource.RPT_DETAILED_TAX;
            this.reportsTree.Nodes[1].Nodes[4].Text = AppResource.RPT_SALES_TAX_ANAY;
            this.reportsTree.Nodes[1].Nodes[5].Text = AppResource.RPT_TOP_PERFORMERS;
            this.reportsTree.Nodes[1].Nodes[6].Text = AppResource.RPT_REGIONAL_SALES;
            this.reportsTree.Nodes[1].Nodes[7].Text = AppResource.RPT_DEPT_COST_SALES;
            this.reportsTree.Nodes[1].Nodes[8].Text = AppResource.RPT_DEPT_COST_SALES_TAXINC;
            this.reportsTree.Nodes[1].Nodes[9].Text = AppResource.RPT_COMMISSION;


            // details of the daily sales summary report
            this.reportsTree.Nodes[1].Nodes[0].Nodes["SDSREP"].Text = AppResource.RPT_DAILY_SALES_BY_SALES_REP;
            this.reportsTree.Nodes[1].Nodes[0].Nodes["SDSCASH"].Text = AppResource.RPT_DAILY_SALES_BY_CASHIER;
            this.reportsTree.Nodes[1].Nodes[0].Nodes["SDSUP"].Text = AppResource.RPT_DAILY_SALES_BY_SUPP;
            // Enabled only when Probe grants the right and the user does not have view-only access
            // to it. For example, Probe true with view-only true gives false, and OnReportSelected
            // then ignores clicks on this node.
            this.reportsTree.Nodes[1].Nodes[0].Nodes["SDSUP"].Enabled = rmsAccessManager.Probe(ManagerRights.Reports.Standard.Sales.SummarySales.RPT_DAILY_SALES_BY_SUPP) &&
                !rmsAccessManager.CheckHasViewOnlyAccess(ManagerRights.Reports.Standard.Sales.SummarySales.RPT_DAILY_SALES_BY_SUPP);
            this.reportsTree.Nodes[1].Nodes[0].Nodes["SDSREG"].Text = AppResource.RPT_DAILY_SALES_BY_REG;
            this.reportsTree.Nodes[1].Nodes[0].Nodes["SDSCAT"].Text = AppResource.RPT_DAILY_SALES_BY_CATS;
            this.reportsTree.Nodes[1].Nodes[0].Nodes["SDSDEPT"].Text = AppResource.RPT_DAILY_SALES_BY_DEPT;

            // details of the Inventory Reports
            this.reportsTree.Nodes[2].Nodes["IPL"].Text = AppResource.RPT_PRICE_LIST;
            this.reportsTree.Nodes[2].Nodes["IQL"].Text = AppResource.RPT_QTY_LIST;
            this.reportsTree.Nodes[2].Nodes["IVL"].Text = AppResource.RPT_VALUE_LIST;
            this.reportsTree.Nodes[2].Nodes["IAL"].Text = AppResource.RPT_ALIAS_LIST;
            this.reportsTree.Nodes[2].Nodes["ISL"].Text = AppResource.RPT_SUPP_LIST;
            this.reportsTree.Nodes[2].Nodes["ISUBL"].Text = AppResource.RPT_SUBS_LIST;
            this.reportsTree.Nodes[2].Nodes["IM"].Text = AppResource.RPT_ITEM_MOVEMENT;
            this.reportsTree.Nodes[2].Nodes["IMH"].Text = AppResource.RPT_ITEM_MOVEMENT_HIS;
            this.reportsTree.Nodes[2].Nodes["ISNL"].Text = AppResource.RPT_SERIAL_ITEM_LIST;
            this.reportsTree.Nodes[2].Nodes["OIL"].Text = AppResource.RPT_OFF_INV_LIST;

            //details of the sales order 
            this.reportsTree.Nodes[3].Nodes["QBS"].Text = AppResource.RPT_BACKORDER_SUMMARY;
            // Both backorder reports use the same rule as the supplier sales node: the right must
            // be granted and not be view-only.
            this.reportsTree.Nodes[3].Nodes["QBS"].Enabled = rmsAccessManager.Probe(ManagerRights.Reports.Standard.Quotes_Orders.RPT_BACKORDER_SUMMARY) &&
                !rmsAccessManager.CheckHasViewOnlyAccess(ManagerRights.Reports.Standard.Quotes_Orders.RPT_BACKORDER_SUMMARY);
            this.reportsTree.Nodes[3].Nodes["QBD"].Text = AppResource.RPT_BACKORD_DETAILED;
            this.reportsTree.Nodes[3].Nodes["QBD"].Enabled = rmsAccessManager.Probe(ManagerRights.Reports.Standard.Quotes_Orders.RPT_BACKORD_DETAILED) &&
                !rmsAccessManager.CheckHasViewOnlyAccess(ManagerRights.Reports.Standard.Quotes_Orders.RPT_BACKORD_DETAILED);
            this.reportsTree.Nodes[3].Nodes["QQS"].Text = AppResource.RPT_QUOTES_SUMMARY;
            this.reportsTree.Nodes[3].Nodes["QQD"].Text = AppResource.RPT_QUOTES_DETAILED;
            this.reportsTree.Nodes[3].Nodes["QPO"].Text = AppResource.RPT_PURCHASE_ORDERS;
            this.reportsTree.Nodes[3].Nodes["QITI"].Text = AppResource.RPT_INV_TRANS_IN;
            this.reportsTree.Nodes[3].Nodes["QITO"].Text = AppResource.RPT_INV_TRANS_OUT;
            this.reportsTree.Nodes[3].Nodes["QWOS"].Text = AppResource.RPT_WORK_ORD_SUMMARY;
            this.reportsTree.Nodes[3].Nodes["QWOD"].Text = AppResource.RPT_WORK_ORD_DETAILED;

            //details of the lay away
            this.reportsTree.Nodes[4].Nodes["LS"].Text = AppResource.RPT_LAYAWAY_SUMMARY;
            this.reportsTree.Nodes[4].Nodes["LD"].Text = AppResource.RPT_LAYAWAY_DETAILED;

            //details of the miscellaneous reports
            this.reportsTree.Nodes[5].Nodes["MBL"].Text = AppResource.RPT_BATCH_LIST;
            this.reportsTree.Nodes[5].Nodes["MTS"].Text = AppResource.RPT_TENDER_SUMMARY;
            this.reportsTree.Nodes[5].Nodes["MCL"].Text = AppResource.RPT_CASHIER_LOG;
            this.reportsTree.Nodes[5].Nodes["MVS"].Text = AppResource.RPT_VOUCHERS_SUMMARY;
            this.reportsTree.Nodes[5].Nodes["MVD"].Text = AppResource.RPT_VOUCHER_DETAILED;
            this.reportsTree.Nodes[5].Nodes["MPS"].Text = AppResource.RPT_PENDING_SHIPMENT;
            this.reportsTree.Nodes[5].Nodes["MSL"].Text = AppResource.RPT_SHIPMENT_LOG;
            this.reportsTree.Nodes[5].Nodes["MIOL"].Text = AppResource.RPT_INTERNET_ORDER_LOG;
            this.reportsTree.Nodes[5].Nodes["CBA"].Text = AppResource.RPT_BASKET_ANALYSIS;
            this.reportsTree.Nodes[5].Nodes["CDI"].Text = AppResource.RPT_DEAD_ITEM_LIST;
            this.reportsTree.Nodes[5].Nodes["DST"].Text = AppResource.RPT_DETAILED_SLES_BY_TENDER;
            this.reportsTree.Nodes[5].Nodes["CID"].Text = AppResource.RPT_ITEM_PROFIT_MARGIN;
            this.reportsTree.Nodes[5].Nodes["MSR"].Text = AppResource.RPT_MATRIX_SALES_REPORT;
            this.reportsTree.Nodes[5].Nodes["MSSR"].Text = AppResource.RPT_MATRIX_SALES_SUMMARY;
            this.reportsTree.Nodes[5].Nodes["MAR"].Text = AppResource.RPT_MATRIX_AVAILA_REPORT;
        }

        /// <summary>
        /// This method handles the selection on the tree view of back office
        /// </summary>
        /// <param name="sender">object</param>
        /// <param name="e">event argument</param>
        private void OnReportSelected(object sender, Infragistics.Win.UltraWinTree.SelectEventArgs e)
        {
            string FormKey;
            // Only the first newly selected node is used. No node (the selection was cleared), or a
            // disabled node, opens nothing.
            Infragistics.Win.UltraWinTree.UltraTreeNode treeNode = e.NewSelections.Count > 0 ? e.NewSelections[0] : null;
            if (treeNode == null)
                return;
            else if (!treeNode.Enabled)
                return;
            // Standard reports are keyed by the selected node's key under module 100, e.g. node
            // "IPL" opens "100:R_Std_IPL".
            FormKey = string.Format("{0}:R_Std_{1}", 100, treeNode.Key);//'100' for the Module ID
            // Standard reports pass null as the second argument, whereas OnAccountSelected passes
            // string.Empty.
            applicationManager.Execute(FormKey, null);
            // Clearing the selection lets the same node be clicked again and raise AfterSelect
            // again. Without it, a second click on a selected node would open nothing.
            treeNode.ResetSelected();
        }

        /// <summary>
        /// Maps the fixed account node keys created by BuildAccountNodes to form keys, then opens
        /// the result and clears the selection.
        /// </summary>
        private void OnAccountSelected(object sender, Infragistics.Win.UltraWinTree.SelectEventArgs e)
        {
            Infragistics.Win.UltraWinTree.UltraTreeNode objRepNode = e.NewSelections.Count > 0 ? e.NewSelections[0] : null;

            // No node (the selection was cleared), or a disabled account node, opens nothing.
            if (objRepNode == null)
                return;
            else if (!objRepNode.Enabled)
                return;

            // Starts as the node key, so any key without a matching case below is passed to
            // Execute unchanged as the form key.
            string formKey = objRepNode.Key;
            switch (formKey)
            {
                case "ACC_LIST":
                    // The three receivables-style entries reuse the standard report key shape in
                    // module 100. For example, "ACC_LIST" becomes "100:R_Std_AL".
                    formKey = string.Format("{0}:R_Std_{1}", 100, "AL");//'100' for the Module ID
                    break;
                case "ACC_RECV_SMRY":
                    formKey = string.Format("{0}:R_Std_{1}", 100, "CARS");//'100' for the Module ID
                    break;
                case "ACC_RECV_DTD":
                    formKey = string.Format("{0}:R_Std_{1}", 100, "CARD");//'100' for the Module ID
                    break;
                case "ACC_BAL":
                    // Module 110 keys use an "R" followed directly by a numeric report id, giving
                    // "110:R101104020" here.
                    formKey = string.Format("{0}:R{1}", 110, 101104020);//'110' for the Module ID
                    break;
                case "ACC_AGNG":
                    formKey = string.Format("{0}:R{1}", 110, 101104021);//'110' for the Module ID
                    break;
                case "ACC_STMT":
                    formKey = string.Format("{0}:R{1}", 110, 101104010);//'110' for the Module ID
                    break;
                case "ACC_PAYMENT":
                    // Payment on account uses its own "R_Acc_" prefix in module 100, giving
                    // "100:R_Acc_AP".
                    formKey = string.Format("{0}:R_Acc_{1}", 100, "AP");//'100' for the Module ID
                    break;
            }

            // A node whose key is null or empty opens nothing, but its selection is still reset
            // below.
            if (!string.IsNullOrEmpty(formKey))
                applicationManager.Execute(formKey, string.Empty);
            objRepNode.ResetSelected();
        }
        /// <summary>
        /// This method fill accout in the tree view and calls when utm menu will populate
        /// </summary>
        private void BuildAccountNodes()
        {
            // Adds the seven account nodes, all enabled and using the same "reports.ico" image.
            // Each key must have a matching case in OnAccountSelected; otherwise the raw key is
            // sent to Execute as the form key.
            Infragistics.Win.UltraWinTree.UltraTreeNode objRepNode = null;

            // Nodes are appended in this order, so it is also the order in which the accounts tree
            // lists them.
            objRepNode = new Infragistics.Win.UltraWinTree.UltraTreeNode() { Text = AppResource.AR_REPORT_ACC_LIST };
            objRepNode.Key = "ACC_LIST";
            objRepNode.Enabled = true;
            objRepNode.LeftImages.Add(imageList.Images["reports.ico"]);
            this.accountsTree.Nodes.Add(objRepNode);

            objRepNode = new Infragistics.Win.UltraWinTree.UltraTreeNode() { Text = AppResource.AR_REPORT_ACC_RECEV_SUMMARY };
            objRepNode.Key = "ACC_RECV_SMRY";
            objRepNode.Enabled = true;
            objRepNode.LeftImages.Add(imageList.Images["reports.ico"]);
            this.accountsTree.Nodes.Add(objRepNode);

            objRepNode = new Infragistics.Win.UltraWinTree.UltraTreeNode() { Text = AppResource.AR_REPORT_ACC_RECEV_DETAILED };
            objRepNode.Key = "ACC_RECV_DTD";
            objRepNode.Enabled = true;
            objRepNode.LeftImages.Add(imageList.Images["reports.ico"]);
            this.accountsTree.Nodes.Add(objRepNode);

            objRepNode = new Infragistics.Win.UltraWinTree.UltraTreeNode() { Text = AppResource.AR_REPORT_ACC_BAL };
            objRepNode.Key = "ACC_BAL";
            objRepNode.Enabled = true;
            objRepNode.LeftImages.Add(imageList.Images["reports.ico"]);
            this.accountsTree.Nodes.Add(objRepNode);

            objRepNode = new Infragistics.Win.UltraWinTree.UltraTreeNode() { Text = AppResource.AR_ACC_AGING };
            objRepNode.Key = "ACC_AGNG";
            objRepNode.Enabled = true;
            objRepNode.LeftImages.Add(imageList.Images["reports.ico"]);
            this.accountsTree.Nodes.Add(objRepNode);

            objRepNode = new Infragistics.Win.UltraWinTree.UltraTreeNode() { Text = AppResource.AR_ACC_STATEMENT };
            objRepNode.Key = "ACC_STMT";
            objRepNode.Enabled = true;
            objRepNode.LeftImages.Add(imageList.Images["reports.ico"]);
            this.accountsTree.Nodes.Add(objRepNode);

            objRepNode = new Infragistics.Win.UltraWinTree.UltraTreeNode() { Text = AppResource.AR_PAYMENT_ON_ACC };
            objRepNode.Key = "ACC_PAYMENT";
            objRepNode.Enabled = true;
            objRepNode.LeftImages.Add(imageList.Images["reports.ico"]);
            this.accountsTree.Nodes.Add(objRepNode);
        }

        /// <summary>
        /// This method invoke when utm expend menu and set height of the container
        /// </summary>
        /// <param name="sender">object</param>
        /// <param name="e">event parametr</param>
        private void OnReportGroupExpanding(object sender, CancelableGroupEventArgs e)
        {
            // A group that has no container control has no height to set, so the handler returns
            // without acting.
            if (e.Group.Container == null)
                return;
            // The expanding group's container is sized to the report explorer bar's height minus
            // 100. For example, a 600-pixel bar gives a 500-pixel container. The height is
            // recomputed on each expansion, so it follows any resizing of the bar.
            e.Group.Container.Height = reportExplorerBar.Height - 100;
        }
        #endregion methods
    }
}
