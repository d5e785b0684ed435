/*
 * Builds and drives the report explorer of the master window: it scans the report folder for .qrp
 * files into the report tree, keeps the Memorized branch refilled from a file watcher, and hides
 * explorer items and tree nodes that don't match the search text. LoadReports fills reportTree
 * through the recursive AddReportNodes and records itemMovementKey along the way; the filter
 * handlers then walk that same tree and the explorer bar groups. The Memorized root node must
 * exist before AddReportNodes runs so that the recursion reuses it instead of adding a second
 * node. Other handlers toggle tree nodes on click, colour report tabs and open one fixed query
 * report.
 */
using MELDADEX.APP.Common;
using MELDADEX.APP.Core;
using MELDADEX.APP.Core.Shared;
using MELDADEX.APP.Forms;
using MELDADEX.APP.Manager.Properties;
using MELDADEX.APP.ServiceClient;
using System;
using System.Drawing;
using System.IO;
using System.Text.RegularExpressions;
using System.Windows.Forms;

namespace MELDADEX.APP.Manager
{
    public partial class frmMaster : frmBaseMDI
    {
        // Method to Initiate the Entire Folder Structure under the ActiveReports Folder
        private void LoadReports()
        {
            // The folder comes from the stored configuration and falls back to an ActiveReports
            // folder beside the executable when the path section is missing or empty.
            var rrapp = MELDADEX.APP.Admin.Core.ConfigurationManagement.Read();
            var activeReportsPath = string.Empty;

            if (rrapp.Path != null && !string.IsNullOrEmpty(rrapp.Path.ActiveReports))
            {
                activeReportsPath = rrapp.Path.ActiveReports;
            }
            if (string.IsNullOrEmpty(activeReportsPath))
            {
                activeReportsPath = Path.Combine(AppDomain.CurrentDomain.BaseDirectory, "ActiveReports");
            }
            // A missing folder leaves the tree exactly as it was, because the Clear below is not
            // reached.
            if (!Directory.Exists(activeReportsPath))
            {
                return;
            }

            ConfigFile.AddDirectoryPermissions(activeReportsPath);
            this.reportTree.Nodes.Clear();
            // The Memorized folder is created when missing, so the watcher below always has a
            // folder to watch; both branches then add the same root node.
            var memorizedDirPath = Path.Combine(activeReportsPath, "Memorized");
            if (!Directory.Exists(memorizedDirPath))
            {
                Directory.CreateDirectory(memorizedDirPath);
                // The node key is the full folder path, which AddReportNodes later finds with
                // Nodes.Exists and reuses when it reaches this subfolder.
                this.reportTree.Nodes.Add(new Infragistics.Win.UltraWinTree.UltraTreeNode(memorizedDirPath, "Memorized"));
                this.AddReportNodes(activeReportsPath, null);
            }
            else
            {
                this.reportTree.Nodes.Add(new Infragistics.Win.UltraWinTree.UltraTreeNode(memorizedDirPath, "Memorized"));
                this.AddReportNodes(activeReportsPath, null);
            }

            reportTree.MouseDown += OnTreeMouseDown;
            this.ApplyCollapsedNodeImages(reportTree);

            // Only the Memorized folder itself is watched, not its subfolders, and only for .qrp
            // names.
            this.fileWatcher = new FileSystemWatcher(memorizedDirPath);
            this.fileWatcher.NotifyFilter = NotifyFilters.FileName | NotifyFilters.DirectoryName | NotifyFilters.Attributes | NotifyFilters.Size | NotifyFilters.LastWrite | NotifyFilters.LastAccess | NotifyFilters.CreationTime | NotifyFilters.Security;
            this.fileWatcher.Filter = "*.qrp";
            this.fileWatcher.EnableRaisingEvents = true;
            // Both change and creation of a file fill the Memorized node again, on the window's thread.
            this.fileWatcher.SynchronizingObject = this;
            FileSystemEventHandler refill = (s, e) => { var memorized = this.reportTree.Nodes[memorizedDirPath]; memorized.Nodes.Clear(); this.AddReportNodes(memorizedDirPath, memorized); };
            this.fileWatcher.Changed += refill;
            this.fileWatcher.Created += refill;
        }

        // Method to Add the sub folders to the main folder tree node under the Explorer Bar tree
        private void AddReportNodes(string folderPath, Infragistics.Win.UltraWinTree.UltraTreeNode parent)
        {
            // Get directory structure
            var reportFiles = Directory.GetFiles(folderPath, "*.qrp");

            // Add Queries inside directory as leaf node
            for (var i = 0; i < reportFiles.Length; i++)
            {
                var currentReportFile = reportFiles[i];
                // Each report leaf is keyed by its full file path and shown as the file name
                // without its extension, so "C:\R\Stock.qrp" appears as "Stock".
                var reportFileNode = new Infragistics.Win.UltraWinTree.UltraTreeNode(currentReportFile, Path.GetFileNameWithoutExtension(currentReportFile));
                reportFileNode.LeftImages.Add(Properties.Resources.reportFile.ToBitmap());

                // A null parent means the call is for the top folder, so its files go straight to
                // the tree root.
                if (parent == null)
                {
                    this.reportTree.Nodes.Add(reportFileNode);
                }
                else
                {
                    parent.Nodes.Add(reportFileNode);
                }
                // The key of the leaf whose name matches the item movement report title is kept
                // for later use; if several match, the last one scanned wins.
                if (reportFileNode.Text.Equals(ItemMoveHistoryReportTitle, StringComparison.OrdinalIgnoreCase))
                {
                    itemMovementKey = reportFileNode.Key;
                }
            }

            // Get sub folders
            var subFolders = Directory.GetDirectories(folderPath);
            Infragistics.Win.UltraWinTree.UltraTreeNode parentNode = null;

            foreach (var currentFolderPath in subFolders)
            {
                // Reuse an existing root node, otherwise add the folder
                if (this.reportTree.Nodes.Exists(currentFolderPath))
                {
                    // Only the root collection is searched, so this reuse applies to top-level
                    // folders such as Memorized, whose node LoadReports added first.
                    parentNode = this.reportTree.Nodes[currentFolderPath];
                }
                else if (parent != null)
                {
                    // The node text is the part after the last backslash, e.g. "C:\R\Sales"
                    // becomes "Sales".
                    parentNode = parent.Nodes.Add(currentFolderPath, currentFolderPath.Substring(currentFolderPath.LastIndexOf('\\') + 1));
                }
                else
                {
                    parentNode = new Infragistics.Win.UltraWinTree.UltraTreeNode(currentFolderPath, currentFolderPath.Substring(currentFolderPath.LastIndexOf('\\') + 1));
                    this.reportTree.Nodes.Add(parentNode);
                }

                parentNode.LeftImages.Add(Properties.Resources.folderImage);
                // Recursion goes one level deeper per subfolder, so the whole folder tree is
                // mirrored.
                this.AddReportNodes(currentFolderPath, parentNode);
            }
        }


        /// <summary>
        /// Returns the quoted value that follows "ReportTitle =" in the text, or an empty string
        /// when there is none.
        /// </summary>
        private string ExtractReportTitle(string content)
        {
            // The greedy .* runs to the last quote on that line, so ReportTitle = "Stock List"
            // gives the group "Stock List" with its quotes.
            Regex reportTitleRegex = new Regex("ReportTitle\\s*=\\s*(\".*\")");

            var match = reportTitleRegex.Match(content);
            var reportTitle = string.Empty;

            if (!match.Success)
            {
                return reportTitle;
            }

            // Every double quote in the captured text is removed, turning "Stock List" into Stock
            // List.
            reportTitle = match.Groups[1].Value.Replace("\"", "");

            return reportTitle;
        }
        // Method to start the search process if the text is found in the infoEditor
        private void OnFilterChanged(object sender, EventArgs e)
        {
            // call for the reportTree to go through the matching nodes expanding them
            this.reportTree.ExpandAll();

            // An empty search box switches the bar back to its plain style; any text selects the
            // VS2005 toolbox style while filtering.
            if (string.IsNullOrEmpty(this.infoEditor.Text))
            {
                explorerBar.Style = Infragistics.Win.UltraWinExplorerBar.UltraExplorerBarStyle.Toolbox;
            }
            else
            {
                explorerBar.Style = Infragistics.Win.UltraWinExplorerBar.UltraExplorerBarStyle.VisualStudio2005Toolbox;
            }
            this.FilterGroups(explorerBar, infoEditor.Text);
        }

        // Method to Update the filter when user selects/enter search term in the search text box
        private int FilterGroups(Infragistics.Win.UltraWinExplorerBar.UltraExplorerBar explorerBar, string filter)
        {
            // The count is per group; it is reset after each group so it decides only that group's
            // visibility.
            var count = 0;
            // Get each of the Groups
            foreach (Infragistics.Win.UltraWinExplorerBar.UltraExplorerBarGroup group in explorerBar.Groups)
            {
                // If a group's container has a control that is a UltraTree or UltraExplorerBar
                // just recursively call this method.
                if (group.Settings.Style == Infragistics.Win.UltraWinExplorerBar.GroupStyle.ControlContainer
                    && group.Container != null)
                {
                    foreach (Control containerControl in group.Container.Controls)
                    {
                        Infragistics.Win.UltraWinTree.UltraTree tree = containerControl as Infragistics.Win.UltraWinTree.UltraTree;

                        if (tree != null)
                        {
                            // Every node of the tree is filtered, from its root nodes down.
                            count += this.FilterNodes(tree.Nodes, filter);
                        }
                        else
                        {
                            // A nested explorer bar filters its own groups; its return value is
                            // not added to this group's count.
                            Infragistics.Win.UltraWinExplorerBar.UltraExplorerBar bar = containerControl as Infragistics.Win.UltraWinExplorerBar.UltraExplorerBar;

                            if (bar != null)
                            {
                                this.FilterGroups(bar, filter);
                            }
                        }
                    }
                }
                else
                {
                    // Otherwise we can assume that the items contain data (files/reports) and we'll want to
                    // filter them.
                    foreach (Infragistics.Win.UltraWinExplorerBar.UltraExplorerBarItem item in group.Items)
                    {
                        // An exception on one item is swallowed so the remaining items are still
                        // filtered.
                        try
                        {
                            // An empty filter shows every item without counting it; the group
                            // stays visible through the empty-filter test below.
                            if (string.IsNullOrEmpty(filter))
                            {
                                item.Visible = true;

                                continue;
                            }

                            if (item.Settings.Style == Infragistics.Win.UltraWinExplorerBar.ItemStyle.Separator)
                            {
                                // Separators are hidden while filtering
                                item.Visible = false;

                                continue;
                            }

                            // For all other buttons, just show them only if their text contains our filter value
                            item.Visible = item.Text.ToLower().Contains(filter.ToLower());

                            // Matching is case-insensitive substring search, e.g. filter "val"
                            // matches "Inventory Valuation".
                            if (item.Visible)
                            {
                                ++count;
                            }
                        }
                        catch
                        {
                        }
                    }
                }

                // Hide the group if there are no items that are visible
                group.Visible = (count > 0) || string.IsNullOrEmpty(filter);

                count = 0;
            }

            // The result is always 0; callers get the effect through the Visible flags, not the
            // return value.
            return 0;
        }

        // Method to Update the filter when user selects/enter search term in the search text box
        private int FilterNodes(Infragistics.Win.UltraWinTree.TreeNodesCollection nodes, string filter)
        {
            // Returns the number of matching leaves below these nodes when filtering, or the
            // number of nodes at this level when the filter is empty.
            var count = 0;

            foreach (Infragistics.Win.UltraWinTree.UltraTreeNode child in nodes)
            {
                // An empty filter shows every node below as well, and counts only these nodes.
                if (string.IsNullOrEmpty(filter))
                {
                    child.Visible = true;
                    ++count;
                    if (child.Nodes != null)
                        this.FilterNodes(child.Nodes, filter);

                    continue;
                }

                // A node with children is shown only when at least one descendant matches; its own
                // text is not tested, and it adds only its descendants' count.
                if (child.Nodes != null && child.Nodes.Count > 0)
                {
                    var childCount = this.FilterNodes(child.Nodes, filter);

                    // For filter "val", a folder holding "Inventory Valuation" and "Stock" shows
                    // one leaf, hides the other and stays visible with a count of 1.
                    child.Visible = childCount > 0;
                    count += childCount;

                    continue;
                }
                else
                {
                    // A node without children, including an empty folder, is matched on its own
                    // text.
                    child.Visible = child.Text.ToLower().Contains(filter.ToLower());
                }

                if (child.Visible)
                {
                    ++count;
                }
            }

            return count;
        }

        private void HandleKeyDown(object sender, KeyEventArgs e)
        {
        }

        private void StyleReportTab(object sender, Infragistics.Win.UltraWinTabbedMdi.MdiTabEventArgs e)
        {
            // Only tabs whose form is named frmGridReport, in any letter case, get the icon and
            // the AntiqueWhite tab colour; all other tabs are left unchanged.
            if (e.Tab.Form.Name.ToLower() != "frmgridreport")
            {
                return;
            }

            e.Tab.Settings.DisplayFormIcon = Infragistics.Win.DefaultableBoolean.True;
            e.Tab.Settings.TabAppearance.BackColor = Color.AntiqueWhite;
        }

        private void OnTreeMouseDown(object sender, MouseEventArgs e)
        {
            var tree = sender as Infragistics.Win.UltraWinTree.UltraTree;
            // Hit-testing the point under the mouse finds the UI element and the node it belongs
            // to, if any.
            var el = tree.UIElement?.ElementFromPoint(e.Location);
            bool isExpandClicked = false;
            Infragistics.Win.UltraWinTree.UltraTreeNode node = el?.GetContext(typeof(Infragistics.Win.UltraWinTree.UltraTreeNode)) as Infragistics.Win.UltraWinTree.UltraTreeNode;
            if (node != null)
            {
                // Walking up from the hit element detects whether the click landed inside the
                // expansion indicator.
                while (el != null)
                {
                    if (el is Infragistics.Win.UltraWinTree.ExpansionIndicatorUIElement)
                    {
                        isExpandClicked = true;
                        break;
                    }
                    el = el.Parent;
                }
                // A click anywhere else on the node toggles it here, so a click on the indicator,
                // which the tree handles itself, is not toggled twice.
                if (!isExpandClicked)
                {
                    node.Expanded = !node.Expanded;
                }
                // Only root nodes that have children get the expanded or collapsed image, matching
                // their new state.
                if (node.Parent == null && node.Nodes != null && node.Nodes.Count > 0)
                {
                    node.Override.NodeAppearance.Image = node.Expanded ? Properties.Resources.treeExpanded : Properties.Resources.treeCollapsed;
                }
            }
        }

        /// <summary>
        /// Opens the fixed Inventory Valuation query whatever item was clicked; the event data is
        /// not used.
        /// </summary>
        private void OnItemClick(object sender, Infragistics.Win.UltraWinExplorerBar.ItemEventArgs e)
        {
            var rrapp = MELDADEX.APP.Admin.Core.ConfigurationManagement.Read();
            var activeReportsPath = string.Empty;

            if (rrapp.Path != null && !string.IsNullOrEmpty(rrapp.Path.ActiveReports))
            {
                activeReportsPath = rrapp.Path.ActiveReports;
            }
            if (string.IsNullOrEmpty(activeReportsPath))
            {
                activeReportsPath = Path.Combine(AppDomain.CurrentDomain.BaseDirectory, "Queries");
            }
            // The Queries folder is taken as a sibling of the configured folder, so
            // "D:\Rep\ActiveReports" becomes "D:\Rep\ActiveReports\..\Queries"; the fallback
            // "<base>\Queries\..\Queries" leads back to "<base>\Queries".
            activeReportsPath += "\\..\\Queries";
            if (!Directory.Exists(activeReportsPath))
            {
                return;
            }
            var reportTitle = "Inventory Valuation";

            string strFilterPath = string.Format("{0}\\\\{1}.qrp", activeReportsPath, reportTitle);
            // Nothing happens when the report file is absent from that folder.
            if (!File.Exists(strFilterPath))
            {
                return;
            }

            // The command string here is "100:R_QRP_Inventory Valuation".
            string repMenu = string.Format("{0}:R_QRP_{1}", 100, reportTitle);

            // The argument joins the title and the file path with the "$_#_$" marker, e.g.
            // "Inventory Valuation$_#_$<folder>\\Inventory Valuation.qrp".
            applicationManager.Execute(repMenu, string.Format("{0}{1}{2}", reportTitle, "$_#_$", strFilterPath), null);
        }

        protected override void Dispose(bool disposing)
        {
            // Managed components are released only on an explicit dispose, not when called from a
            // finalizer, and the base form is always disposed afterwards.
            if (disposing)
            {
                components?.Dispose();
            }

            base.Dispose(disposing);
        }
    }
}
