/*
 * Drives the program's main window end to end. Each test opens a Window, clicks a command key,
 * handles the dialogs that appear with a callback or button names, and then checks the database,
 * the settings or the texts the dialogs showed. The tests cover configuration, module enabling,
 * schema administration, cache clearing, the about box, licences, setup tools, exit with the time
 * card and layout, the status bar, ribbon merging, and start-up in site-controller and SQL modes.
 * Reads and changes of form state go through Ui.Run.
 */
using Infragistics.Win;
using Infragistics.Win.UltraWinExplorerBar;
using Infragistics.Win.UltraWinStatusBar;
using Infragistics.Win.UltraWinTabbedMdi;
using Infragistics.Win.UltraWinToolbars;
using MELDADEX.APP.Admin.Core;
using MELDADEX.APP.Common;
using MELDADEX.APP.Core.Shared;
using MELDADEX.APP.Core.Shared.Models;
using MELDADEX.APP.Forms;
using MELDADEX.APP.Manager;
using MELDADEX.RMS.BO;
using System;
using System.ComponentModel;
using System.Data;
using System.Drawing;
using System.Linq;
using System.Net;
using System.Reflection;
using System.Windows.Forms;
using Xunit;

namespace Manager.Tests
{
    public class CommandTests
    {
        [Fact]
        public void FileConfigSavesTheSettingsAndAsksToRestart()
        {
            using (var window = new Window())
            {
                // The callback finds the rrConfigDatabase in the dialog's PropertyGrid and sets
                // SiteController by reflection. The null-conditional chain makes it do nothing for
                // a dialog without such a grid, such as the restart question.
                var texts = window.Click("FileConfig", dialog => (dialog.Controls.OfType<PropertyGrid>().FirstOrDefault()?.SelectedObject as rrConfigDatabase)
                    ?.GetType().GetProperty("SiteController").SetValue(((PropertyGrid)dialog.Controls[0]).SelectedObject, "http://127.0.0.1:1/"), "Save", "Cancel");

                Assert.Equal("http://127.0.0.1:1/", AppSettings.Database.SiteController);
                // The second text Click returns is the restart question shown after Save.
                Assert.Equal(ResAppTextOf("MSG_APP_RESTART"), texts[1]);
                // After the restart question the main window is expected to be hidden.
                Assert.False(Ui.Run(() => window.Form.Visible));
            }
        }

        [Fact]
        public void FileModuleStoresTheEnabledModules()
        {
            using (var window = new Window())
            {
                // Unchecking the first entry of the "modules" list is expected to store module 110
                // as disabled.
                window.Click("FileModule", dialog => (dialog.Controls["modules"] as CheckedListBox)?.SetItemChecked(0, false), "Save", "Cancel");

                Assert.Equal(false, window.Database.Run("SELECT enabled FROM app_module WHERE number = 110"));
            }
        }

        [Fact]
        public void FileAdminAppliesWhatTheSchemaLacks()
        {
            using (var window = new Window())
            {
                // Removing module 110's schema row makes the admin dialog report that schema as
                // missing.
                window.Database.Run("DELETE FROM schema_version WHERE module = 110");
                string[] states = null;
                // The ?? keeps the list from the first callback only, so states holds what the
                // dialog showed before Apply changed it.
                window.Click("FileAdmin", dialog => states = states ?? dialog.Controls.OfType<ListBox>().Single().Items.Cast<string>().ToArray(), "Apply", "Cancel");

                Assert.Equal(new[] { "Schema of module 100: applied", "Schema of module 110: missing" }, states);
                // Apply writes back exactly one schema row for module 110.
                Assert.Equal(1L, window.Database.Run("SELECT COUNT(*) FROM schema_version WHERE module = 110"));
            }
        }

        [Fact]
        public void AppClearClearsTheCachesAfterTheQuestion()
        {
            using (var window = new Window(2))
            {
                var access = (ContextAccessManagerRms)window.Manager.Context.Access;
                // The right is added after sign-in. Probe keeps its cached answer until the caches
                // are cleared.
                window.Database.Run("INSERT INTO cashier_right (cashier_id, right_name, view_only) VALUES (2, 'NEW', 0)");
                // Answering No leaves the caches alone. Only Yes clears them, and the new right is
                // then seen.
                window.Click("AppClear", "No");
                Assert.False(access.Probe("NEW"));
                window.Click("AppClear", "Yes");
                Assert.True(access.Probe("NEW"));
            }
        }

        [Fact]
        public void HelpAboutNamesTheProgramAndItsDatabase()
        {
            using (var window = new Window())
            {
                string about = window.Click("HelpAbout", "OK")[0];

                // The server name comes from the DataSource of the same connection string the
                // window uses, and "Store" is its catalog.
                string server = new System.Data.SqlClient.SqlConnectionStringBuilder(window.Database.ConnectionString).DataSource;
                Assert.Equal($"{ApplicationData.Name} {ApplicationData.Version}\nServer: {server}\nDatabase: Store", about);
            }
        }

        [Fact]
        public void RegisterListsLicencesForAnAdministratorOnly()
        {
            // frmMaster caches an access manager in a private static field. Resetting it before
            // each window keeps the second window, signed in as 2, from reusing the first one's.
            FieldInfo cached = typeof(frmMaster).GetField("cachedAccessManager", BindingFlags.NonPublic | BindingFlags.Static);
            cached.SetValue(null, null);
            // The licence row is inserted through prepare, before the window opens.
            using (var window = new Window(prepare: database => database.Run("INSERT INTO module_license (module, name, license_key) VALUES (110, 'Accounts Receivable', 'K-1')")))
            {
                DataTable licences = null;
                window.Click("Register", dialog => licences = (DataTable)((DataGridView)dialog.Controls["licenses"]).DataSource, (string)null);
                Assert.Equal("K-1", licences.Rows[0]["license_key"]);
            }

            cached.SetValue(null, null);
            // A non-administrator gets only the refusal message and no licence list.
            using (var window = new Window(2))
                Assert.Equal(new[] { "Access denied." }, window.Click("Register", "OK"));
        }

        [Fact]
        public void LicenseActivationIsRefused()
        {
            using (var window = new Window())
            {
                // Answering No to the licence question gives exactly one dialog text and opens no
                // licence form.
                Assert.Single(window.Click("License", "No"));

                string shown = null;
                // The callback acts only on frmLicense: it checks the unregistered state, types a
                // key and clicks Activate.
                window.Click("License", dialog =>
                {
                    if (dialog is frmLicense)
                    {
                        Assert.Contains("Unregistered", Ui.Describe(dialog));
                        dialog.Controls["key"].Text = "ABCD-1234";
                        ((Button)dialog.Controls["Activate"]).PerformClick();
                        shown = Ui.Describe(dialog);
                    }
                }, "Yes", null);

                Assert.Contains("'ABCD-1234' cannot be activated", shown);
                // The refused key leaves no local licence behind.
                Assert.Null(RMHCLicense.Instance.GetLocalLicense());
            }
        }

        [Fact]
        public void SetupToolsOpenTheStoreModuleAndOtherKeysPassOn()
        {
            using (var window = new Window())
            {
                // A bare setup key such as "UOM" opens the matching Store Operations form, while a
                // key with a module prefix is passed on unchanged.
                window.Click("UOM");
                window.Click("100:F101100020");

                Assert.Equal(new[] { "Store Operations: M_UOM ()", "Store Operations: F101100020 ()" }, window.Opened);
            }
        }

        [Fact]
        public void ExitRecordsTheTimeCardAndTheLayoutThatTheNextStartRestores()
        {
            TimeCardModel recorded = null;
            // A random width keeps the restore check from matching a layout saved by an earlier
            // run. The bounds take x from it; for example, width 300 gives x 30.
            int width = new Random().Next(250, 400);
            var bounds = new Rectangle(width / 10, 30, 900, 640);
            using (var window = new Window())
            {
                ((ApplicationSession)ServiceProvider.Instance.GetObject(typeof(ApplicationSession))).onTimeCardEditedAfter += (sender, card) => recorded = card;
                Ui.Run(() =>
                {
                    window.Form.Bounds = bounds;
                    window.Control<UltraExplorerBar>("explorerBar").Width = width;
                });

                // No keeps the window open and writes no time card.
                window.Click("EXIT", "No");
                Assert.True(Ui.Run(() => window.Form.Visible));
                Assert.Equal(0L, window.Database.Run("SELECT COUNT(*) FROM time_card"));

                window.Click("EXIT", "Yes");
                Assert.False(Ui.Run(() => window.Form.Visible));
                // Yes hides the window and stores a time card row with isIN 0 whose mig equals the
                // Id raised through onTimeCardEditedAfter.
                Assert.Equal(recorded.Id, Convert.ToInt32(window.Database.Run("SELECT mig FROM time_card WHERE user_name = 'Administrator' AND isIN = 0")));
                Assert.Equal(("Administrator", 1, true), (recorded.UserName, recorded.TerminalId, recorded.IsActive));
            }

            // A new window must come back with the bounds and explorer-bar width saved at exit.
            using (var window = new Window())
            {
                Assert.Equal(bounds, Ui.Run(() => window.Form.Bounds));
                Assert.Equal(width, window.Control<UltraExplorerBar>("explorerBar").Width);
            }
        }

        [Fact]
        public void StatusComesFromTheActiveChildOnly()
        {
            using (var window = new Window())
            {
                MdiTab styled = null;
                // The handler keeps the tab whose form is frmGridReport, so its styling can be
                // checked at the end.
                window.Control<UltraTabbedMdiManager>("tabbedMdiManager").InitializeTab += (sender, e) => styled = e.Tab.Form.Name == "frmGridReport" ? e.Tab : styled;
                // The command opens one child and the report form is shown after it, so the report
                // is active and the command's child is the inactive one.
                window.Manager.Execute("100:F1", "a");
                Form report = Ui.Run(() => new Form { Name = "frmGridReport", MdiParent = window.Form });
                Ui.Run(() => report.Show());
                var panels = window.Control<UltraStatusBar>("statusBar").Panels;
                Form inactive = Ui.Run(() => window.Form.MdiChildren.First(child => child != window.Form.ActiveMdiChild));

                // Status raised by a child that is not active must not reach the panels.
                window.Form.ChildStatusChanged(inactive, new StatusChangeEventArgs { Reason = StatusChangeReason.Primary, Text = "ignored" });
                Assert.NotEqual("ignored", Ui.Run(() => panels[0].Text));
                string[] own = Ui.Run(() => new[] { panels["NAME"].Text, panels["VER"].Text });
                // Secondary status fills the first three panels from Text, Text2 and Text3.
                Ui.Run(() => window.Form.ChildStatusChanged(report, new StatusChangeEventArgs { Reason = StatusChangeReason.Secondary, Text = "1", Text2 = "2", Text3 = "3" }));
                Assert.Equal(new[] { "1", "2", "3" }, Ui.Run(() => new[] { panels[0].Text, panels[1].Text, panels[2].Text }));
                // Empty event arguments clear those three panels, while the NAME and VER panels
                // keep their own text.
                Ui.Run(() => window.Form.ChildStatusChanged(report, new StatusChangeEventArgs()));
                Assert.True(Ui.Run(() => new[] { panels[0].Text, panels[1].Text, panels[2].Text }.All(string.IsNullOrEmpty)));
                Assert.Equal(own, Ui.Run(() => new[] { panels["NAME"].Text, panels["VER"].Text }));

                // Activating the other child brings its own status back into the first panel.
                Ui.Run(() => inactive.Activate());
                Assert.Equal("Store Operations: F1 (a)", Ui.Run(() => panels[0].Text));
                // ShowStatusPanel puts the note into both the text and the tooltip of the FL
                // panel.
                Ui.Run(() => window.Form.ShowStatusPanel("note"));
                Assert.Equal(("note", "note"), Ui.Run(() => (panels["FL"].Text, panels["FL"].ToolTipText)));
                Assert.Equal((DefaultableBoolean.True, Color.AntiqueWhite), (styled.Settings.DisplayFormIcon, styled.Settings.TabAppearance.BackColor));
            }
        }

        [Fact]
        public void TheRibbonShowsTheGroupsOfTheActiveChildsRibbon()
        {
            using (var window = new Window())
            {
                // The MODULES group of the first ribbon tab starts out visible.
                RibbonGroup modules = window.Control<UltraToolbarsManager>("toolbarsManager").Ribbon.Tabs[0].Groups["MODULES"];
                Assert.True(Ui.Run(() => modules.Visible));
                Ui.Run(() =>
                {
                    // The child gets its own toolbars manager with a HOME tab whose MODULES group
                    // is hidden. Showing the child is expected to hide the main window's group of
                    // the same key.
                    var child = new Form { MdiParent = window.Form };
                    var tab = new RibbonTab("HOME");
                    new UltraToolbarsManager(new Container()) { DockWithinContainer = child }.Ribbon.Tabs.Add(tab);
                    tab.Groups.Add(new RibbonGroup("MODULES") { Visible = false });
                    child.Show();
                });
                Assert.False(Ui.Run(() => modules.Visible));
            }
        }

        [Fact]
        public void SiteControllerModeAsksTheControllerAndSqlModeImportsWaitingCustomers()
        {
            var listener = new HttpListener();
            // A random port lets the listener be opened for this test alone.
            int port = new Random().Next(20000, 30000);
            listener.Prefixes.Add($"http://127.0.0.1:{port}/");
            listener.Start();
            // The task completes when any request arrives, and closing the response lets the
            // caller go on.
            var asked = listener.GetContextAsync().ContinueWith(request => { request.Result.Response.Close(); return true; });
            // Without import_customer, the SQL-mode import at start-up has nothing to read.
            Action<StandInDatabase> noImportTable = database => database.Run("DROP TABLE import_customer");

            // In site-controller mode the start-up must contact the listener within ten seconds,
            // and the missing table does not stop it.
            using (new Window(prepare: noImportTable, configure: settings =>
            {
                settings.Database.DatabaseType = MELDADEX.APP.Core.Shared.Contracts.DatabaseType.SiteController;
                settings.Database.SiteController = $"http://127.0.0.1:{port}/";
            }))
                Assert.True(asked.Wait(10000));
            listener.Stop();

            // In SQL mode the missing table produces a start-up message naming import_customer,
            // which is answered with OK.
            using (var window = new Window(prepare: noImportTable, answers: "OK"))
                Assert.Contains("import_customer", window.Started[0]);

            // A waiting customer is imported at start: the W101113050 form opens, the row moves
            // into customer, and the import table is left empty.
            using (var window = new Window(prepare: database => database.Run("INSERT INTO import_customer (account_number, last_name) VALUES ('A1', 'Smith')")))
            {
                Assert.Equal(new[] { "Accounts Receivable: W101113050 ()" }, window.Opened);
                Assert.Equal("Smith", window.Database.Run("SELECT last_name FROM customer WHERE account_number = 'A1'"));
                Assert.Equal(0L, window.Database.Run("SELECT COUNT(*) FROM import_customer"));
            }
        }

        /// <summary>
        /// Reads the program's resource text for a key, so the assertion compares against the
        /// message the window shows.
        /// </summary>
        static string ResAppTextOf(string key) => MELDADEX.APP.Resources.ResAppText.Text(key);
    }
}
