/*
 * xUnit tests that start the main window over a fresh database, drive its explorer bars, trees,
 * ribbon and search box as a user would, and check the module windows that open and the items a
 * cashier's rights enable. Each test builds a Window, so the schema, cashier 2 ('Clerk') and
 * module 110 are in place before the form starts. Handlers that are not public are reached through
 * Ui.Call, which runs them on the UI thread. A test's result is mostly the titles in
 * Window.Opened, which are the form's MDI children in order, so it also checks the order of the
 * clicks. Disposing the Window restores the saved configuration before the next test runs.
 */
using Infragistics.Win.UltraWinExplorerBar;
using Infragistics.Win.UltraWinStatusBar;
using Infragistics.Win.UltraWinToolbars;
using Infragistics.Win.UltraWinTree;
using MELDADEX.APP.Admin.Core;
using MELDADEX.RMS.BO;
using System.Linq;
using System.Windows.Forms;
using Xunit;

namespace Manager.Tests
{
    public class WindowTests
    {
        /// <summary>Picks a node as the user does, with the mouse.</summary>
        static void Pick(UltraTree tree, UltraTreeNode node)
        {
            // The TreeView node whose Tag is this UltraTreeNode is the one the control draws; a
            // match is by reference.
            TreeNode view = Ui.Run(() => All(((TreeView)tree).Nodes).First(n => n.Tag == node));
            Ui.Run(() => ((TreeView)tree).SelectedNode = view);
            // Raising AfterSelect with ByMouse makes the handler treat the selection as a user's
            // pick, not a selection made in code.
            Ui.Call(tree, "OnAfterSelect", new TreeViewEventArgs(view, TreeViewAction.ByMouse));
        }

        /// <summary>
        /// Flattens depth first, with each parent before its children, so First finds nodes inside
        /// collapsed folders too.
        /// </summary>
        static System.Collections.Generic.IEnumerable<TreeNode> All(TreeNodeCollection nodes) =>
            nodes.Cast<TreeNode>().SelectMany(node => new[] { node }.Concat(All(node.Nodes)));

        static System.Collections.Generic.IEnumerable<UltraTreeNode> Every(TreeNodesCollection nodes) =>
            nodes.SelectMany(node => new[] { node }.Concat(Every(node.Nodes)));

        [Fact]
        public void StartsWithItsModulesBehindTheLicenceCheck()
        {
            // Cashier 2 is not an admin and gets three rights; the backorder summary right is view
            // only.
            using (var window = new Window(2, database => database.Run(
                "INSERT INTO cashier_right (cashier_id, right_name, view_only) VALUES (2, @supplier, 0), (2, @backorders, 1), (2, @active, 0)",
                "@supplier", ManagerRights.Reports.Standard.Sales.SummarySales.RPT_DAILY_SALES_BY_SUPP,
                "@backorders", ManagerRights.Reports.Standard.Quotes_Orders.RPT_BACKORDER_SUMMARY, "@active", ManagerRights.Reports.ACTIVE_REPORTS)))
            {
                // Module 100 is the one the window signs in with, and 110 comes from the
                // app_module row Window inserts.
                Assert.Equal(new[] { 100, 110 }, window.Manager.Modules.Keys);
                Assert.EndsWith("Unregistered", Ui.Run(() => window.Form.Text));
                Assert.False(window.Control<UltraExplorerBar>("explorerBar").Enabled);
                // The protocol flags are process wide, so starting the window must leave SSL 3
                // switched off.
                Assert.False(System.Net.ServicePointManager.SecurityProtocol.HasFlag(System.Net.SecurityProtocolType.Ssl3));

                var panels = window.Control<UltraStatusBar>("statusBar").Panels;
                // The DB panel shows the data source of the connection string in brackets,
                // followed by "Store".
                Assert.Equal(new[] { "Clerk", "V: " + MELDADEX.APP.Common.ApplicationData.Version, $"DB: ({new System.Data.SqlClient.SqlConnectionStringBuilder(window.Database.ConnectionString).DataSource})Store", "1" },
                    new[] { "NAME", "VER", "DB", "REG" }.Select(key => panels[key].Text));

                UltraTree reports = window.Control<UltraTree>("reportsTree");
                // SDSUP is the supplier sales report the clerk holds with full rights, so it is
                // enabled.
                Assert.True(reports.Nodes[1].Nodes[0].Nodes["SDSUP"].Enabled);
                Assert.False(reports.Nodes[3].Nodes["QBS"].Enabled);
                Assert.False(reports.Nodes[3].Nodes["QBD"].Enabled);
                // The clerk is not an admin, and store configuration stays disabled.
                Assert.False(window.Control<UltraToolbarsManager>("toolbarsManager").Tools["STORE_CONFIG"].SharedProps.Enabled);
                var groups = window.Control<UltraExplorerBar>("accountsExplorerBar").Groups;
                // ACTIVE_REPORTS was granted, so its group is enabled; no right is given for the
                // queries group.
                Assert.True(groups["ACTIVE_REPORTS"].Enabled);
                Assert.False(groups["QUERIES_REPORTS"].Enabled);
            }
        }
            [Fact]
        public void ExplorerItemsAndHotTrackedNodesReachTheirModule()
        {
            // Module 120 is enabled in both the database and the configuration, so the manager
            // loads it even though its interface names a group no module makes.
            using (var window = new Window(prepare: database => database.Run("INSERT INTO app_module (number, enabled) VALUES (120, 1)"),
                configure: settings => settings.Application.Modules.Add(new rrappModule { Number = 120, Title = "Stray", Type = typeof(StrayModuleBuilder).AssemblyQualifiedName, Enabled = true })))
            {
                var bar = window.Control<UltraExplorerBar>("explorerBar");
                // An interface that joins a group no module made is left out, not put in another group.
                Assert.Contains(120, window.Manager.Modules.Keys);
                Assert.DoesNotContain("120:F1", bar.Groups.SelectMany(group => group.Items.Select(item => item.Key)));
                Ui.Call(bar, "OnItemClick", bar.Groups["1001"].Items["100:F101100002"]);
                // The tree lives in the group's container, so the group is selected first, as a
                // user would.
                Ui.Run(() => bar.SelectedGroup = bar.Groups["1002"]);
                var tree = (UltraTree)bar.Groups["1002"].Container.Controls[0];
                UltraTreeNode folder = tree.Nodes["100:SETUP"];
                // The folder is expanded first so that its child has bounds to click.
                Ui.Run(() => folder.Expanded = true);
                foreach (UltraTreeNode node in new[] { tree.Nodes["100:F101100032"], folder, folder.Nodes["100:F101100031"] })
                {
                    System.Drawing.Rectangle bounds = Ui.Run(() => All(((TreeView)tree).Nodes).First(n => n.Tag == node).Bounds);
                    // Clicking two pixels inside the node's bounds hits the node itself; the
                    // expected titles show that only F101100032 opens a window among these three
                    // clicks.
                    Ui.Call(tree, "OnMouseClick", new MouseEventArgs(MouseButtons.Left, 1, bounds.X + 2, bounds.Y + 2, 0));
                }
                Pick(tree, folder.Nodes["100:F101100030"]);
                // Return on the picked node opens F101100030, the last window expected.
                Ui.Call(tree, "OnPreviewKeyDown", new PreviewKeyDownEventArgs(Keys.Return));

                Assert.Equal(new[] { "Store Operations: F101100002 ()", "Store Operations: F101100032 ()", "Store Operations: F101100030 ()" }, window.Opened);
            }
        }

        [Fact]
        public void ModuleMenuToolsAreShownAndReachTheirModule()
        {
            using (var window = new Window())
            {
                // The ribbon is a plain ToolStrip named "Ribbon" inside the top dock area; module
                // menus are keyed "module:name".
                var ribbon = (ToolStrip)window.Control<UltraToolbarsDockArea>("topDockArea").Controls["Ribbon"];
                var tools = (ToolStripDropDownItem)ribbon.Items["100:TOOLS"];
                Assert.Equal("Store Tools", tools.Text);
                Ui.Run(() => tools.DropDownItems["100:F101100021"].PerformClick());

                Assert.Equal(new[] { "Store Operations: F101100021 ()" }, window.Opened);
            }
        }

        [Fact]
        public void StandardReportNodesOpenTheirReportUnlessDisabled()
        {
            using (var window = new Window(2))
            {
                UltraTree reports = window.Control<UltraTree>("reportsTree");
                // IPL opens its report; QBS is disabled for cashier 2, as the first test shows, so
                // picking it adds no window.
                Pick(reports, reports.Nodes[2].Nodes["IPL"]);
                Pick(reports, reports.Nodes[3].Nodes["QBS"]);

                Assert.Equal(new[] { "Store Operations: R_Std_IPL ()" }, window.Opened);
            }
        }

        [Fact]
        public void AccountNodesOpenTheirMappedCommands()
        {
            using (var window = new Window())
            {
                UltraTree accounts = window.Control<UltraTree>("accountsTree");
                // Every top-level node is picked once; ToList takes the nodes before any window
                // opens.
                foreach (UltraTreeNode node in accounts.Nodes.ToList())
                    Pick(accounts, node);

                // Picked nodes can open commands of module 110 ("Accounts Receivable") as well as
                // of 100.
                Assert.Equal(new[] { "Store Operations: R_Std_AL ()", "Store Operations: R_Std_CARS ()", "Store Operations: R_Std_CARD ()",
                    "Accounts Receivable: R101104020 ()", "Accounts Receivable: R101104021 ()", "Accounts Receivable: R101104010 ()",
                    "Store Operations: R_Acc_AP ()" }, window.Opened);
            }
        }

        [Fact]
        public void PurchaseReportsAndTheCustomReportOpen()
        {
            using (var window = new Window())
            {
                var purchase = (UltraTree)window.Control<UltraExplorerBar>("reportExplorerBar").Groups["GRP_POP"].Container.Controls[0];
                Pick(purchase, purchase.Nodes["PO"].Nodes["PO_SUMMARY"]);
                // The action button opens the custom purchase report whatever node is picked.
                Ui.Call(window.Control<Control>("actionButton"), "OnClick", System.EventArgs.Empty);

                Assert.Equal(new[] { "Store Operations: R_POP_PO_SUMMARY ()", "Store Operations: R_POP_CUSTOM ()" }, window.Opened);
            }
        }

        [Fact]
        public void QuickReportsComeFromTheReportsFolder()
        {
            // A fresh folder per run keeps earlier report files out; Queries sits beside
            // ActiveReports, not inside it.
            string root = System.IO.Path.Combine(System.IO.Path.GetTempPath(), System.Guid.NewGuid().ToString("N")), reports = System.IO.Path.Combine(root, "ActiveReports");
            System.IO.Directory.CreateDirectory(System.IO.Path.Combine(reports, "Weekly"));
            System.IO.Directory.CreateDirectory(System.IO.Path.Combine(root, "Queries"));
            foreach (string file in new[] { "ActiveReports/Sales.qrp", "ActiveReports/Item Movement History Report.qrp", "ActiveReports/Weekly/Tax.qrp", "Queries/Inventory Valuation.qrp" })
                System.IO.File.WriteAllText(System.IO.Path.Combine(root, file), "ReportTitle = \"x\"");

            // Only the ActiveReports path is configured; the queries are found from it.
            using (var window = new Window(configure: settings => settings.Path.ActiveReports = reports))
            {
                UltraTree tree = window.Control<UltraTree>("reportTree");
                Assert.Equal("Memorized", tree.Nodes[0].Text);
                // Starting the window makes the Memorized folder when it is missing.
                Assert.True(System.IO.Directory.Exists(System.IO.Path.Combine(reports, "Memorized")));
                string sales = System.IO.Path.Combine(reports, "Sales.qrp");
                // Report nodes are keyed by the full path of their .qrp file.
                Pick(tree, tree.Nodes[sales]);
                Ui.Call(tree, "OnClick", System.EventArgs.Empty);
                Ui.Run(() => window.Form.GenerateItemMoveHistoryActiveReport());
                var queries = window.Control<UltraExplorerBar>("accountsExplorerBar").Groups["QUERIES_REPORTS"];
                Ui.Call(window.Control<UltraExplorerBar>("accountsExplorerBar"), "OnItemClick", queries.Items[0]);

                // Each title is R_QRP_ and the file name, then in brackets the name, "$_#_$" and
                // the path; the queries path is built as the reports folder with "..\Queries"
                // added.
                Assert.Equal(new[] { $"Store Operations: R_QRP_Sales (Sales$_#_${sales})",
                    $"Store Operations: R_QRP_Item Movement History Report (Item Movement History Report$_#_${System.IO.Path.Combine(reports, "Item Movement History Report.qrp")})",
                    $"Store Operations: R_QRP_Inventory Valuation (Inventory Valuation$_#_${reports}\\..\\Queries\\\\Inventory Valuation.qrp)" }, window.Opened);

                // A report saved into Memorized while the window runs shows there once, added on the
                // window's thread: not while that thread is busy.
                string memorized = System.IO.Path.Combine(reports, "Memorized", "Top Sellers.qrp");
                // The file is written twice, and the UI thread is then held for 1.5 s; no node may
                // appear meanwhile, because adding it must wait for that thread.
                Ui.Run(() =>
                {
                    System.IO.File.WriteAllText(memorized, "ReportTitle = \"Top\"");
                    System.IO.File.AppendAllText(memorized, "\n");
                    System.Threading.Thread.Sleep(1500);
                    Assert.Empty(tree.Nodes[0].Nodes);
                });
                // Polls for up to 5 s (50 tries of 100 ms) for the node to appear once the thread
                // is free.
                for (int wait = 0; wait < 50 && Ui.Run(() => tree.Nodes[0].Nodes.Count) == 0; wait++)
                    System.Threading.Thread.Sleep(100);
                // The extra second gives a second add, one for each write, time to show before the
                // count is checked.
                System.Threading.Thread.Sleep(1000);
                // Exactly one node keyed by the file's full path shows that the two writes made a
                // single entry.
                Assert.Equal(new[] { memorized }, Ui.Run(() => tree.Nodes[0].Nodes.Select(node => node.Key).ToArray()));
            }
        }

        [Fact]
        public void SearchHidesWhatDoesNotMatch()
        {
            using (var window = new Window())
            {
                var bar = window.Control<UltraExplorerBar>("explorerBar");
                UltraExplorerBarGroup store = bar.Groups["1001"];
                Ui.Run(() => window.Control<Control>("infoEditor").Text = "SUPP");
                // "SUPP" matches "Suppliers", so matching ignores case; other items of the group
                // are hidden.
                Assert.Equal(new[] { "Suppliers" }, store.Items.Where(item => item.Visible).Select(item => item.Text));
                // Groups left with no visible item are hidden as well.
                Assert.Equal(new[] { "1001" }, bar.Groups.Where(group => group.Visible).Select(group => group.Key));

                // Every node of a module's tree is filtered, and clearing the search shows them all again.
                var tree = (UltraTree)bar.Groups["1002"].Container.Controls[0];
                Ui.Run(() => window.Control<Control>("infoEditor").Text = "Depart");
                // The SETUP folder stays visible with the matching F101100030 inside it, while
                // other nodes are hidden.
                Assert.Equal(new[] { "100:SETUP", "100:F101100030" }, Every(tree.Nodes).Where(node => node.Visible).Select(node => node.Key));

                Ui.Run(() => window.Control<Control>("infoEditor").Text = "");
                // An empty search undoes the filter for items, groups and every tree node.
                Assert.True(store.Items.All(item => item.Visible) && bar.Groups.All(group => group.Visible) && Every(tree.Nodes).All(node => node.Visible));
            }
        }
    }
}
