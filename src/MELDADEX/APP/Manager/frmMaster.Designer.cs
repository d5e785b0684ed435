using System.Drawing;
using System.Linq;
using System.Windows.Forms;
using Infragistics.Win.Misc;
using Infragistics.Win.UltraWinEditors;
using Infragistics.Win.UltraWinExplorerBar;
using Infragistics.Win.UltraWinStatusBar;
using Infragistics.Win.UltraWinTabbedMdi;
using Infragistics.Win.UltraWinToolbars;
using Infragistics.Win.UltraWinTree;

namespace MELDADEX.APP.Manager
{
    public partial class frmMaster
    {
        #region Windows Form Designer generated code

        /// <summary>
        /// Creates the window's controls: only those the code looks up or binds, with the keys it
        /// uses. The fields are declared in frmMaster.cs and Dispose is in frmMaster.Reports.cs.
        /// </summary>
        private void InitializeComponent()
        {
            this.components = new System.ComponentModel.Container();
            this.toolbarsManager = new UltraToolbarsManager(this.components);
            this.topDockArea = new UltraToolbarsDockArea();
            this.bottomDockArea = new UltraToolbarsDockArea();
            this.leftDockArea = new UltraToolbarsDockArea();
            this.rightDockArea = new UltraToolbarsDockArea();
            this.statusBar = new UltraStatusBar();
            this.tabbedMdiManager = new UltraTabbedMdiManager(this.components);
            this.imageList = new ImageList(this.components);
            this.treeIcons = new ImageList(this.components);
            this.explorerBar = new UltraExplorerBar();
            this.explorerContainerOne = new UltraExplorerBarContainerControl();
            this.explorerBarSplitter = new UltraSplitter();
            this.mainSplitter = new Splitter();
            this.infoEditor = new UltraTextEditor();
            this.mainSplitContainer = new SplitContainer();
            this.reportExplorerBar = new UltraExplorerBar();
            this.explorerContainerTwo = new UltraExplorerBarContainerControl();
            this.explorerContainerThree = new UltraExplorerBarContainerControl();
            this.explorerContainerFour = new UltraExplorerBarContainerControl();
            this.reportsTree = new UltraTree();
            this.accountsTree = new UltraTree();
            this.accountsExplorerBar = new UltraExplorerBar();
            this.explorerContainerFive = new UltraExplorerBarContainerControl();
            this.explorerContainerSix = new UltraExplorerBarContainerControl();
            this.treeSplitContainer = new SplitContainer();
            this.reportTree = new UltraTree();
            this.actionButton = new UltraButton();
            this.SuspendLayout();
            //
            // imageList
            //
            this.imageList.ImageSize = new Size(16, 16);
            this.imageList.Images.Add("reports.ico", new Bitmap(16, 16));
            //
            // toolbarsManager: the HOME tab, a group of tools each; "KEY|Caption", a popup's tools after it with "+".
            //
            this.toolbarsManager.BeginUpdate();
            this.toolbarsManager.DockWithinContainer = this;
            RibbonTab homeTab = new RibbonTab("HOME");
            this.toolbarsManager.Ribbon.Tabs.Add(homeTab);
            string[][] groups =
            {
                new[] { "FILE|File", "FileConfig|Settings", "FileModule|Modules", "FileAdmin|Database", "AppClear|Clear Cache", "EXIT|Exit" },
                new[] { "SETUP|Setup", "STORE_CONFIG|Configuration", "DIMN|Dimensions", "USERFIELDS|User Fields", "IMP_DIMN|Import Dimensions",
                    "EXP_DIMN|Export Dimensions", "PROFILES|Profiles", "UOM|Units of Measure", "ROUNDCFG|Rounding", "GLACC|GL Accounts",
                    "FB_MENU|Financial Link", "+FB_OPTIONS|Link Options", "+FB_PROF|Link Profiles", "+FB_DIMS|Link Dimensions", "+FB_UF|Link User Fields",
                    "+FB_EXP_DIMS|Export Link Dimensions", "+FB_IMP_DIMS|Import Link Dimensions", "+FB_OPT|Link Settings" },
                new[] { "SECURITY|Security", "App-Roles|Application Roles", "Login Roles|Login Roles", "Change Password|Change Password",
                    "Register|Licensing", "License|Licence" },
                new[] { "MODULES|Modules" },
                new[] { "HELP|Help", "HelpAbout|About", "HelpModule|Module Help" }
            };
            foreach (string[] tools in groups)
            {
                RibbonGroup group = new RibbonGroup(tools[0].Split('|')[0]);
                group.Caption = tools[0].Split('|')[1];
                homeTab.Groups.Add(group);
                PopupMenuTool popup = null;
                for (int ix = 1; ix < tools.Length; ix++)
                {
                    string[] tool = tools[ix].TrimStart('+').Split('|');
                    ToolBase button = tool[0] == "FB_MENU" ? (popup = new PopupMenuTool(tool[0])) : (ToolBase)new ButtonTool(tool[0]);
                    button.SharedProps.Caption = tool[1];
                    this.toolbarsManager.Tools.Add(button);
                    if (tools[ix].StartsWith("+"))
                        popup.Tools.AddTool(tool[0]);
                    else
                        group.Tools.AddTool(tool[0]);
                }
            }
            this.toolbarsManager.ToolClick += new ToolClickEventHandler(this.HandleToolClick);
            this.topDockArea.DockedPosition = DockedPosition.Top;
            this.topDockArea.ToolbarsManager = this.toolbarsManager;
            this.bottomDockArea.DockedPosition = DockedPosition.Bottom;
            this.leftDockArea.DockedPosition = DockedPosition.Left;
            this.rightDockArea.DockedPosition = DockedPosition.Right;
            this.toolbarsManager.EndUpdate();
            //
            // statusBar: panels 0 to 2 carry the active child's status, FL also the window's messages
            //
            this.statusBar.Panels.Add("FL").SizingMode = PanelSizingMode.Spring;
            this.statusBar.Panels.Add("TEXT2");
            this.statusBar.Panels.Add("TEXT3");
            this.statusBar.Panels.Add("NAME");
            this.statusBar.Panels.Add("VER");
            this.statusBar.Panels.Add("DB");
            this.statusBar.Panels.Add("REG");
            //
            // tabbedMdiManager
            //
            this.tabbedMdiManager.MdiParent = this;
            this.tabbedMdiManager.InitializeTab += new MdiTabEventHandler(this.StyleReportTab);
            //
            // infoEditor: the search box of the navigation bar
            //
            this.infoEditor.Dock = DockStyle.Top;
            this.infoEditor.ValueChanged += new System.EventHandler(this.OnFilterChanged);
            //
            // explorerBar: the modules' groups, and REP with the reports
            //
            this.explorerBar.Dock = DockStyle.Left;
            this.explorerBar.Width = 280;
            this.explorerBar.Style = UltraExplorerBarStyle.OutlookNavigationPane;
            UltraExplorerBarGroup reportsGroup = this.explorerBar.Groups.Add("REP");
            reportsGroup.Text = "Reports";
            reportsGroup.Settings.Style = GroupStyle.ControlContainer;
            reportsGroup.Container = this.explorerContainerOne;
            this.explorerContainerOne.Controls.Add(this.mainSplitContainer);
            this.explorerBarSplitter.Dock = DockStyle.Left;
            //
            // mainSplitContainer: the report groups above, the accounts' report groups below
            //
            this.mainSplitContainer.Dock = DockStyle.Fill;
            this.mainSplitContainer.Orientation = Orientation.Horizontal;
            this.mainSplitContainer.Size = new Size(280, 600);
            this.mainSplitContainer.SplitterDistance = 360;
            this.mainSplitContainer.Panel1.Controls.Add(this.reportExplorerBar);
            this.mainSplitContainer.Panel2.Controls.Add(this.accountsExplorerBar);
            //
            // reportExplorerBar: standard reports, purchase order reports (filled at start) and accounts receivable
            //
            this.reportExplorerBar.Dock = DockStyle.Fill;
            this.reportExplorerBar.Style = UltraExplorerBarStyle.ExplorerBar;
            AddContainerGroup(this.reportExplorerBar, "GRP_STD", this.explorerContainerTwo, this.reportsTree);
            AddContainerGroup(this.reportExplorerBar, "GRP_POP", this.explorerContainerThree, null).Expanded = false;
            AddContainerGroup(this.reportExplorerBar, "GRP_AR", this.explorerContainerFour, this.accountsTree).Expanded = false;
            this.explorerContainerTwo.Height = 300;
            this.explorerContainerThree.Height = 200;
            this.explorerContainerFour.Height = 200;
            //
            // reportsTree: the top nodes in the order ApplyMenuLabels captions them, their reports by key ("KEY|Text"
            // where ApplyMenuLabels gives no text)
            //
            string[][] reports =
            {
                new[] { "CUST", "CUL|Customer List", "CUH|Customer History", "CUM|Customer Mailing List" },
                new[] { "SALES", "SDS", "STS", "SDD", "STD", "STA", "STP", "SRS", "SDC", "SDCT", "SCM" },
                new[] { "INV", "IPL", "IQL", "IVL", "IAL", "ISL", "ISUBL", "IM", "IMH", "ISNL", "OIL" },
                new[] { "QO", "QBS", "QBD", "QQS", "QQD", "QPO", "QITI", "QITO", "QWOS", "QWOD" },
                new[] { "LAY", "LS", "LD" },
                new[] { "MISC", "MBL", "MTS", "MCL", "MVS", "MVD", "MPS", "MSL", "MIOL", "CBA", "CDI", "DST", "CID", "MSR", "MSSR", "MAR" },
                new[] { "MEM" },
                new[] { "CUSTOM" }
            };
            foreach (string[] keys in reports)
            {
                UltraTreeNode node = this.reportsTree.Nodes.Add(keys[0], keys[0]);
                for (int ix = 1; ix < keys.Length; ix++)
                    node.Nodes.Add(keys[ix].Split('|')[0], keys[ix].Split('|').Last());
            }
            foreach (string key in new[] { "SDSREP", "SDSCASH", "SDSUP", "SDSREG", "SDSCAT", "SDSDEPT" })
                this.reportsTree.Nodes[1].Nodes[0].Nodes.Add(key, key);
            this.reportsTree.Dock = DockStyle.Fill;
            this.accountsTree.Dock = DockStyle.Fill;
            //
            // accountsExplorerBar: saved (quick) reports, custom reports and queries
            //
            this.accountsExplorerBar.Dock = DockStyle.Fill;
            this.accountsExplorerBar.Style = UltraExplorerBarStyle.Listbar;
            this.accountsExplorerBar.Groups.Add("GroupEmpty").Text = "More Reports";
            AddContainerGroup(this.accountsExplorerBar, "ACTIVE_REPORTS", this.explorerContainerFive, this.treeSplitContainer).Text = "Saved Reports";
            AddContainerGroup(this.accountsExplorerBar, "SHARP_SHOOTER_REPORTS", this.explorerContainerSix, this.actionButton).Text = "Custom Reports";
            UltraExplorerBarGroup queriesGroup = this.accountsExplorerBar.Groups.Add("QUERIES_REPORTS");
            queriesGroup.Text = "Queries";
            queriesGroup.Settings.Style = GroupStyle.SmallImagesWithText;
            UltraExplorerBarItem inventoryValuationItem = new UltraExplorerBarItem("INVENTORY_VALUATION");
            inventoryValuationItem.Text = "Inventory Valuation";
            queriesGroup.Items.Add(inventoryValuationItem);
            this.accountsExplorerBar.ItemClick += new ItemClickEventHandler(this.OnItemClick);
            this.treeSplitContainer.Dock = DockStyle.Fill;
            this.treeSplitContainer.Orientation = Orientation.Horizontal;
            this.treeSplitContainer.Panel2.Controls.Add(this.reportTree);
            this.reportTree.Dock = DockStyle.Fill;
            this.actionButton.Text = "New Custom Report";
            this.actionButton.Dock = DockStyle.Top;
            this.actionButton.Click += new System.EventHandler(this.OnCustomReportClick);
            //
            // frmMaster
            //
            this.ClientSize = new Size(1024, 720);
            this.IsMdiContainer = true;
            this.Controls.Add(this.explorerBarSplitter);
            this.Controls.Add(this.explorerBar);
            this.Controls.Add(this.infoEditor);
            this.Controls.Add(this.leftDockArea);
            this.Controls.Add(this.rightDockArea);
            this.Controls.Add(this.statusBar);
            this.Controls.Add(this.bottomDockArea);
            this.Controls.Add(this.topDockArea);
            this.Name = "frmMaster";
            this.Text = "Store Manager";
            this.Load += new System.EventHandler(this.OnMainLoad);
            this.FormClosing += new FormClosingEventHandler(this.ConfirmClose);
            this.MdiChildActivate += new System.EventHandler(this.ActivateActiveChild);
            this.KeyDown += new KeyEventHandler(this.HandleKeyDown);
            this.ResumeLayout(false);
            this.PerformLayout();
        }

        private static UltraExplorerBarGroup AddContainerGroup(UltraExplorerBar bar, string key, UltraExplorerBarContainerControl container, Control content)
        {
            UltraExplorerBarGroup group = bar.Groups.Add(key);
            group.Settings.Style = GroupStyle.ControlContainer;
            group.Container = container;
            if (content != null)
            {
                content.Dock = DockStyle.Fill;
                container.Controls.Add(content);
            }
            return group;
        }

        #endregion
    }
}
