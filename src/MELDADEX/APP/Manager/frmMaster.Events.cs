/*
 * Runs the store manager's main MDI window: startup, command dispatch, status bar updates and
 * shutdown. OnMainLoad calls Init on first load, which builds the application and navigation
 * panes; the load then gates toolbar and explorer groups by access rights, or turns aside into a
 * customer-import wizard and stops there. Toolbar tools, hot-tracked tree nodes and report-tree
 * leaves all become command strings handed to applicationManager.Execute. Toolbar EXIT, a user
 * closing the window and the restart prompts all end in SaveStateAndExit, which saves the
 * explorer-bar layout that FormLoaded restores, then closes the manager and exits or restarts.
 */
using Infragistics.Win;
using Infragistics.Win.UltraWinToolbars;
using Infragistics.Win.UltraWinTree;
using System;
using System.Collections.Generic;
using System.ComponentModel;
using System.Data;
using System.Data.SqlClient;
using System.Drawing;
using System.IO;
using System.Linq;
using System.Windows.Forms;

namespace MELDADEX.APP.Manager
{
	using MELDADEX.APP.Admin.Core;
	using MELDADEX.APP.BO;
	using MELDADEX.APP.Common;
	using MELDADEX.APP.Core.Shared;
	using MELDADEX.APP.Core.Shared.Contracts;
	using MELDADEX.APP.Core.Shared.Models;
	using MELDADEX.APP.DB;
	using MELDADEX.APP.Forms;
	using MELDADEX.APP.Resources;
	using MELDADEX.APP.ServiceClient;
	using MELDADEX.RMS.BO;
	using SelneRia.POS.Core.Shared.Service.Logging;
	using SelneRia.POS.Core.Shared.Services;

	public partial class frmMaster : frmBaseMDI
	{
		private void OnMainLoad(object sender, EventArgs e)
		{
			ModuleContextBase mc = null;

			try
			{
				// Runs before Init so that registerNumber is already set when Init writes the REG
				// status panel.
				LoadStoreLogo();

				// Init runs only while no application manager exists; if it fails the process
				// exits before any module is read.
				if (applicationManager == null)
					if (!Init())
					{
						Application.Exit();
						return;
					}

				// Module 100 supplies the license and access checks for the rest of the load; a
				// missing key throws into the catch below.
				mc = applicationManager.Modules[100];
				this.Text = $"Retail Management Hero Store Manager - {(mc.License.Descriptor.Valid ? "Registered" : "Unregistered")}";
				explorerBar.Enabled = mc.License.Descriptor.Valid;

                bool blnIsServiceConnected = false;

                // Only SiteController databases are health-checked; for other types
                // blnIsServiceConnected stays false.
                if (AppSettings.Database.DatabaseType == DatabaseType.SiteController)
                {
                    blnIsServiceConnected = RestServiceHelper.CheckServerHealth();
                }

                // Pending import rows divert the load only for non-SiteController databases. The
                // return skips the status bar, rights and menu-label setup below, even when the
                // user lacks the wizard right.
                if ((AppSettings.Database.DatabaseType != DatabaseType.SiteController && HasCustomersToImport()) & !blnIsServiceConnected)
                {
                    if (mc.Context.Access.Probe(ManagerRights.Setup.Customer.AccountReceivable.IMPORT_RMS_CUSTOMER_WIZARD))
                    {
                        applicationManager.Execute("110:W101113050");
                        ImportCustomerRecord();
                    }
                    return;
                }

				statusBar.Panels["NAME"].Text = Convert.ToString(rmsAccessManager._Cashier.Name);
				toolbarsManager.Tools["STORE_CONFIG"].SharedProps.Enabled = mc.Context.Access.Probe(ManagerRights.MANAGE_CONFIGURATION);
				accountsExplorerBar.SelectedGroup = accountsExplorerBar.Groups["GroupEmpty"];
				accountsExplorerBar.Groups["ACTIVE_REPORTS"].Enabled = mc.Context.Access.Probe(ManagerRights.Reports.ACTIVE_REPORTS);
				accountsExplorerBar.Groups["SHARP_SHOOTER_REPORTS"].Enabled = mc.Context.Access.Probe(ManagerRights.Reports.SHARP_SHOOTER_REPORTS);
				accountsExplorerBar.Groups["QUERIES_REPORTS"].Enabled = mc.Context.Access.Probe(ManagerRights.Reports.QUERIES_REPORTS);

				ApplyMenuLabels();
			}
			catch (Exception ex)
			{
				Dialog.HandleError(ex);
			}
		}

        /// <summary>
        /// Opens its own connection and returns true when the first table from GetImportCustomers
        /// has at least one row.
        /// </summary>
        private bool HasCustomersToImport()
        {
            using (var conn = new SqlConnection((applicationManager.Context as IDatabaseContext).Database.ConnectionString))
            {
                conn.Open();
                return commandApplication.GetImportCustomers(conn).Tables[0].Rows.Count > 0;
            }
        }

        /// <summary>
        /// Runs InsertImportCustomer inside one transaction; if the insert throws, Commit is never
        /// reached, the connection is disposed in finally, and the exception goes on to
        /// OnMainLoad's handler.
        /// </summary>
        private void ImportCustomerRecord()
        {
            SqlTransaction cmdTransaction = default;
            SqlConnection conn = new SqlConnection((applicationManager.Context as IDatabaseContext).Database.ConnectionString);
            try
            {
                conn.Open();
                cmdTransaction = conn.BeginTransaction();
                commandApplication.InsertImportCustomer(cmdTransaction);
                cmdTransaction.Commit();
                conn.Close();
            }
            finally
            {
                if (conn != null)
                {
                    conn.Dispose();
                }
            }
        }

        /// <summary>
        /// Reads the register configuration, stores its number in registerNumber and treats
        /// StorePicture as an image file path. Any failure, such as a missing file, is swallowed
        /// and the default background stays.
        /// </summary>
        private void LoadStoreLogo()
		{
			Image image = null;

			try
			{
				var rsettings = ConfigurationManagement.Read(null, rrappConfigurationType.Register);
				if (rsettings != null)
				{
					registerNumber = rsettings.Register.Number;
					if (!string.IsNullOrEmpty(rsettings.Register.StorePicture))
					{
						image = new Bitmap(rsettings.Register.StorePicture);
						this.BackgroundImage = image;
					}
				}
			}
			catch
			{
			}
		}

		/// <summary>
		/// Restores the window bounds and the explorer-bar layout written by SaveStateAndExit under
		/// the same key. Both values are parsed before either is applied, so one missing or
		/// malformed entry throws, is ignored, and leaves both the width and the collapsed state at
		/// their designer defaults.
		/// </summary>
		protected override void FormLoaded()
		{
			int width = 0;

			try
			{
				FormIniFile.RestoreLocationSize(this, base.Settings, MakeFormKey(3000));
				var settings = FormIniFile.GetLayoutSettings(this, base.Settings, MakeFormKey(3000));

				bool collapsed = bool.Parse(settings["ExplorerBarCollapsed"]);
				width = Convert.ToInt32(settings["ExplorerBarWidth"]);

                explorerBar.Width = width;
                explorerBarSplitter.Collapsed = collapsed;
			}
			catch
			{
			}
		}

		/// <summary>
		/// Only user-initiated closes are intercepted: the close is cancelled and ConfirmExit
		/// decides. Any other close reason passes straight through, with no time-card sync and no
		/// layout save.
		/// </summary>
		private void ConfirmClose(object sender, System.Windows.Forms.FormClosingEventArgs e)
		{
			try
			{
				if (e.CloseReason != CloseReason.UserClosing)
					return;

				e.Cancel = true;
				this.ConfirmExit();
			}
			catch (Exception ex)
			{
				Dialog.HandleError(ex);
			}
		}

		private void HandleToolClick(object sender, Infragistics.Win.UltraWinToolbars.ToolClickEventArgs e)
		{
			try
			{
				switch (e.Tool.Key)
				{
					case "EXIT":
						ConfirmExit();
						break;

                    case "FileConfig":
						// The configuration, module and admin editors return true when something
						// changed, and only then is a restart offered.
						if (ConfigurationManagement.Edit(null, rrappConfigurationType.ApplicationSettings))
							PromptRestart();
						break;

					case "FileModule":
						if (frmModuleEdit.Open(applicationManager, ApplicationBuilder.Build(null)))
							PromptRestart();
						break;

					case "FileAdmin":
						var databaseContext = applicationManager.Context as IDatabaseContext;
						if (databaseContext != null && DatabaseManager.Admin(databaseContext, ModuleDatabaseAdmin.Select(applicationManager.FoundModules), applicationManager.CoreNumber))
							PromptRestart();
						break;

					case "AppClear":
						if (MessageBox.Show(ResAppText.Text("MSG_ASK_CACHE"), ApplicationData.Name, MessageBoxButtons.YesNo, MessageBoxIcon.Question) != DialogResult.Yes)
							return;
						applicationManager.Clear();
						break;

					case "HelpAbout":
						ApplicationHelper.HelpAbout(serverName, databaseName, AppResource.APPLICATION_TITLE);
						break;

					case "HelpModule":
						break;

					case "Register":
                        // Admins pass at once; otherwise AccessManager is cast to
                        // ContextAccessManagerRms and its manager role id compared. A failed cast
                        // throws and reaches the general handler.
                        if (AccessManager.IsAdmin || ((ContextAccessManagerRms)AccessManager).ManagerRoleID == -91933321)
                        {
                            using (frmModuleView f = new frmModuleView(AppSettings.Database.ConnectionString))
                            {
                                f.LoadLicenses();
                                f.ShowDialog();
                            }
                        }
                        else
                            Dialog.HandleError("Access denied.");
						break;

					case "STORE_CONFIG":
					case "DIMN":
					case "USERFIELDS":
					case "IMP_DIMN":
					case "EXP_DIMN":
					case "PROFILES":
					case "FB_OPTIONS":
					case "FB_PROF":
					case "FB_DIMS":
					case "FB_UF":
					case "FB_EXP_DIMS":
					case "FB_IMP_DIMS":
					case "FB_OPT":
					case "UOM":
					case "ROUNDCFG":
					case "GLACC":
						// For example the key "UOM" becomes "100:M_UOM", a command routed through
						// module 100.
						string cmd = $"100:M_{e.Tool.Key}";
						applicationManager.Execute(cmd);
						break;

					case "License":
						// With no local license the user must first agree to switch; answering No
						// returns without opening the dialog.
						if (RMHCLicense.Instance.GetLocalLicense() == null)
							if (MessageBox.Show(AppResource.MSG_ASK_SWITCH_TO_LS, AppResource.License_Message_Title, MessageBoxButtons.YesNo, MessageBoxIcon.Question) == DialogResult.No)
								return;
						using (var frm = new frmLicense())
						{
							frm.Init();
							frm.ShowDialog();
						}
						break;

					default:
						// Any other tool key is passed unchanged as the command string.
						using (new WaitCursor())
							applicationManager.Execute(e.Tool.Key);
						break;
				}
			}
			catch (CancelException)
			{
			}
			catch (ValidationException ex)
			{
				// CancelException is swallowed silently; validation failures get a plain message
				// and anything else the full error dialog.
				Dialog.HandleValidation(ex.Message);
			}
			catch (Exception ex)
			{
				Dialog.HandleError(this, ex);
			}
		}

		private void HandleTreeMouseClick(object sender, MouseEventArgs e)
		{
			var tree = sender as UltraTree;
			if (tree == null)
				return;
			// A click on empty space yields a null node, which ExecuteTreeNode ignores.
			ExecuteTreeNode(tree.GetNodeFromPoint(e.Location));
		}

		private void HandleTreeKeyDown(object sender, PreviewKeyDownEventArgs e)
		{
			if (e.KeyCode != Keys.Return)
				return;

			var tree = sender as UltraTree;
			if (tree == null)
				return;

			ExecuteTreeNode(tree.ActiveNode);
		}

		/// <summary>
		/// Runs a node only if it is non-null, enabled and has hot tracking set explicitly to True;
		/// the node key is the command string.
		/// </summary>
		private void ExecuteTreeNode(UltraTreeNode node)
		{
			try
			{
				if (node == null)
					return;

				if (node.Override.HotTracking != DefaultableBoolean.True)
					return;

				if (!node.Enabled)
					return;

				using (new WaitCursor())
					applicationManager.Execute(node.Key);
			}
			catch (CancelException)
			{
			}
			catch (ValidationException ex)
			{
				Dialog.HandleValidation(ex.Message);
			}
			catch (System.Exception ex)
			{
                // This one HResult gets the central-service connection message; all other errors
                // get the full error dialog.
                if (ex.HResult == -2146233088)
                {
                    Dialog.HandleError(AppResource.MSG_UNABLE_TO_CONNECT_TO_CENTRAL_SERVICE);
                }
                else
                {
                    Dialog.HandleError(this, ex);
                }
            }
		}

		private void ActivateActiveChild(object sender, EventArgs e)
		{
			try
			{
				// An active child that implements IMDIChild refreshes the status itself; otherwise
				// the default reason clears all three panels.
				if (this.ActiveMdiChild is IMDIChild mdiChild)
					mdiChild.ActivateChild();
				else
					ChildStatusChanged(this, new StatusChangeEventArgs());
			}
			catch
			{
			}
		}

		public override void ChildStatusChanged(object sender, StatusChangeEventArgs e)
		{
			// Updates from a child that is not the active one are dropped; with no active child
			// any sender is accepted.
			if (this.ActiveMdiChild != null && this.ActiveMdiChild != sender)
				return;

			try
			{
				switch (e.Reason)
				{
					// Primary sets only the first panel and leaves the other two as they were.
					case StatusChangeReason.Primary:
						statusBar.Panels[0].Text = e.Text;
						break;

					case StatusChangeReason.Secondary:
						statusBar.Panels[0].Text = e.Text;
						statusBar.Panels[1].Text = e.Text2;
						statusBar.Panels[2].Text = e.Text3;
						break;

					default:
						statusBar.Panels[0].Text = null;
						statusBar.Panels[1].Text = null;
						statusBar.Panels[2].Text = null;
						break;
				}
			}
			catch
			{
			}
		}

		/// <summary>
		/// Returns true only when InitializeApplication succeeds and the build steps after it
		/// finish without throwing; errors are shown, not rethrown.
		/// </summary>
		public bool Init()
		{
			bool ret = false;

			try
			{
				Cursor = Cursors.WaitCursor;

				if (InitializeApplication())
				{
					applicationManager.Build();
					BuildNavigationPane();
					LoadReports();
					ApplyCollapsedNodeImages(reportsTree);
					ApplyCollapsedNodeImages(accountsTree);
					// The report-tree click handler is attached here, so report leaves run only
					// after Init succeeds.
					reportTree.Click += RunSelectedReport;
					statusBar.Panels["VER"].Text = $"V: {ApplicationData.Version}";

					var context = applicationManager.Context as IDatabaseContext;
					if (context != null)
					{
						// For example "Data Source=SRV;Initial Catalog=Store" shows "DB:
						// (SRV)Store"; server and database names are kept for Help About.
						var connectionBuilder = new SqlConnectionStringBuilder(context.Database.ConnectionString);
						statusBar.Panels["DB"].Text = $"DB: ({connectionBuilder.DataSource}){connectionBuilder.InitialCatalog}";

						serverName = connectionBuilder.DataSource;
						databaseName = connectionBuilder.InitialCatalog;

						statusBar.Panels["REG"].Text = Convert.ToString(registerNumber);
					}

					ret = true;
				}
			}
			catch (Exception ex)
			{
				Dialog.HandleError(this, ex);
			}
			finally
			{
                // Startup is marked complete whether Init succeeded or failed.
                Program.CompleteStartup();
				Cursor = Cursors.Default;
			}

			return ret;
		}

		/// <summary>
		/// Only leaf nodes whose key is an existing file path run. The command name comes from the
		/// node text, and the argument joins the text and the path with "$_#_$".
		/// </summary>
		private void RunSelectedReport(object sender, System.EventArgs e)
		{
            if (reportTree.ActiveNode == null)
                return;
			if (reportTree.ActiveNode.Nodes != null && reportTree.ActiveNode.Nodes.Count > 0)
				return;

			if (!File.Exists(reportTree.ActiveNode.Key))
				return;

			var cmd = $"100:R_QRP_{reportTree.ActiveNode.Text}";
			
			applicationManager.Execute(cmd, $"{reportTree.ActiveNode.Text}$_#_${reportTree.ActiveNode.Key}");
		}

		/// <summary>
		/// UpdateTimeCard is called with the current user's id and returns an id, which is then
		/// used to read time-card rows. The first row becomes a TimeCardModel and is raised through
		/// applicationSession. The non-nullable Field&lt;T&gt; reads throw if those columns hold
		/// DBNull.
		/// </summary>
		private void SyncTimeCard()
		{
            var cashierAccess = applicationManager.Context.Access as ContextAccessManagerRms;
            int migId = 0;
            DataSet ds = null;

            using (var conn = new SqlConnection((applicationManager.Context as IDatabaseContext).Database.ConnectionString))
            {
                conn.Open();
                migId = commandApplication.UpdateTimeCard(conn, cashierAccess.UserID);
                ds = commandApplication.SelectFromTimeCard(conn, migId);

                if (ds.Tables[0].Rows.Count > 0)
                {
                    var result = ds.Tables[0].AsEnumerable().Select(x =>
                                new TimeCardModel()
                                {
                                    Id = x.Field<int>("mig"),
                                    CreatedDate = x.Field<DateTimeOffset>("created_date"),
                                    TerminalId = x.Field<int>("terminal_id"),
                                    CreatedBy = x.Field<string>("created_by"),
                                    UserLogin = x.Field<string>("user_login"),
                                    UserName = x.Field<string>("user_name"),
                                    Password = x.Field<string>("password"),
                                    UserEmail = x.Field<string>("user_email"),
                                    UserOnlineHRID = x.Field<string>("user_online_hrid"),
                                    UserReportTo = x.Field<string>("user_report_to"),
                                    UserDeptID = x.Field<string>("user_dept_id"),
                                    TimeCardEntity = x.Field<string>("time_card_entity"),
                                    IsIn = x.Field<bool>("isIN"),
                                    IsActive = x.Field<bool>("time_card_active"),
                                    Distribution = x.Field<bool>("customer"),
                                    CashingCheque = x.Field<bool>("cashing_cheque")
                                }).FirstOrDefault();
                    if (result != null)
                        applicationSession.RaiseEvent_onTimeCardEditedAfter(result);
                }
                conn.Close();
            }
        }

		private void ConfirmExit()
		{
			// The default button is No, so pressing Enter cancels the exit.
			if (MessageBox.Show(ResAppText.Text("MSG_ASK_EXIT"), ApplicationData.Name, MessageBoxButtons.YesNo, MessageBoxIcon.Question, MessageBoxDefaultButton.Button2) != DialogResult.Yes)
				return;

			// The time card is synced before any state is saved; if it throws, the app stays open
			// and the caller's handler reports the error.
			SyncTimeCard();

			SaveStateAndExit(true);
		}

        private void PromptRestart()
        {
            // OK passes closeApp false, which restarts the app; Cancel passes true, which ends it
            // instead of leaving it running.
            SaveStateAndExit(MessageBox.Show(ResAppText.Text("MSG_APP_RESTART"), ApplicationData.Name, MessageBoxButtons.OKCancel, MessageBoxIcon.Question, MessageBoxDefaultButton.Button1) != DialogResult.OK);
        }

        private void SaveStateAndExit(bool closeApp)
        {
            Dictionary<string, string> settings;

            // Settings are written under the same form key that FormLoaded reads,
            // MakeFormKey(3000).
            FormIniFile.SaveLocationSize(this, base.Settings, MakeFormKey(3000));
            settings = new Dictionary<string, string>();

            settings.Add("ExplorerBarCollapsed", Convert.ToString(explorerBarSplitter.Collapsed));
            // The width saved is the explorerBarWidth field, which FormLoaded later applies to
            // explorerBar.Width.
            settings.Add("ExplorerBarWidth", Convert.ToString(explorerBarWidth));

            FormIniFile.SaveLayoutSettings(this, base.Settings, MakeFormKey(3000), settings);
            // Settings are flushed before the manager closes and the thread ends or restarts.
            base.Settings.Update();

            if (applicationManager != null)
                applicationManager.Close();

            // ExitThread ends this UI thread's message loop; Restart relaunches the executable.
            if (closeApp)
                Application.ExitThread();
            else
                Application.Restart();
        }

        private void EnsureLogger()
        {
            // Keeps whichever ILogger is already registered, so repeated calls register the trace
            // logger at most once.
            if (ServiceProvider.Instance.IsRegistered(typeof(ILogger)))
                return;

            var logger = new TraceLogger("MELDADEX.StoreManager.log", "MELDADEX Store Manager");
            ServiceProvider.Instance.RegisterService(typeof(ILogger), logger);
        }
    }
}
