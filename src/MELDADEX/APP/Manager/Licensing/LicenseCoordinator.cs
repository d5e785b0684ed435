/*
 * Decides at startup whether the store manager may run, using one of two license paths chosen by
 * whether a local license key file exists. With the file, a lazily built license service checks
 * connectivity and validates the key, and if the server rejects the key the app shows the license
 * dialog, cleans up and exits. Without it, the license stored in the database is read and the
 * register is checked for activation and for another session already using it. Every status update
 * goes through a wrapper that also shows a one-time popup when offline grace starts. The caller
 * should call UpdateGraceOnExit on shutdown so the service can write its grace checkpoint.
 */
namespace MELDADEX.APP.Manager.Licensing
{
    using System;
    using System.ComponentModel;
    using System.Data;
    using System.Data.SqlClient;
    using System.Diagnostics;
    using System.IO;
    using System.Threading;
    using System.Windows.Forms;

    using MELDADEX.APP.Admin.Core;
    using MELDADEX.APP.Core.Shared;
    using MELDADEX.APP.Forms;
    using MELDADEX.Framework.Arguments;
    using MELDADEX.Framework.Structural;

    using Resource = MELDADEX.APP.Resources.AppResource;

    /// <summary>
    /// Coordinates the licensing flows (online license service, offline grace period and
    /// register activation checks) for the store manager shell.
    /// </summary>
    internal sealed class LicenseCoordinator
    {
        private const int StoreManagerAppId = 30425;

        /// <summary>
        /// Used as the grace product code, the app code and the product code passed to the
        /// service's Initialize.
        /// </summary>
        private const string LicenseProductCode = "rmhsm";

        /// <summary>
        /// Built in the constructor so that every status update also re-checks whether the grace
        /// popup must be shown.
        /// </summary>
        private readonly Action<string> onStatusUpdated;

        private readonly Action onLicenseRemoved;

        private readonly rrappConfiguration configuration;

        /// <summary>
        /// Set when the grace popup has been shown, so it appears only once per entry into grace,
        /// and cleared when grace ends.
        /// </summary>
        private bool graceModeNotified;

        /// <summary>
        /// Null until InitializeLicenseService runs, and each public method checks it first. It is
        /// assigned only once per coordinator.
        /// </summary>
        private MELDADEX.Licensing.MeldadexLicenseService licenseService;

        /// <summary>
        /// Default values, which InitializeLicenseService overrides from configuration only when
        /// the configured value is greater than zero.
        /// </summary>
        private readonly uint licenseWatchDogInterval = 2400U;

        private readonly int panicHeartbeat = 60;

        private readonly int graceHeartbeat = 60;

        /// <summary>
        /// Multiplied by 60 when the grace configuration is built, which gives 336 * 60 = 20160.
        /// </summary>
        private readonly double gracePeriodManagerCountdownTimeInMinutes = 336;

        public LicenseCoordinator(
            Action<string> updateStatus,
            Action showLicenseDialog,
            rrappConfiguration configuration)
        {
            // Null callbacks are replaced with no-op delegates, so later calls never need null
            // checks.
            Action<string> statusCallback = updateStatus ?? delegate { };
            // The raw callback is captured here, and EvaluateGraceModeNotification forwards the
            // text to it before it checks grace state.
            this.onStatusUpdated = text => this.EvaluateGraceModeNotification(text, statusCallback);
            this.onLicenseRemoved = showLicenseDialog ?? delegate { };
            this.configuration = configuration;
        }

        /// <summary>
        /// Only Expired lets ValidateLicense retry through the license service. Failed means the
        /// database path simply returns false.
        /// </summary>
        private enum LicenseState
        {
            Failed = -1,
            Expired = 0,
            Valid = 1,
        }

        #region Private Methods

        /// <summary>
        /// Forwards the status text and shows a popup once when the offline grace period has started;
        /// re-arms the popup when the grace period is no longer active.
        /// </summary>
        private void EvaluateGraceModeNotification(string statusMessage, Action<string> setStatusText)
        {
            // The status text is always forwarded first, even when no service exists yet and grace
            // cannot be judged.
            setStatusText(statusMessage);

            // GetGracePeriodRemainingTime returns a nullable TimeSpan, and a missing service is
            // treated the same as no value, meaning not in grace.
            TimeSpan? remaining = this.licenseService == null ? (TimeSpan?)null : this.licenseService.GetGracePeriodRemainingTime();
            TimeSpan graceDuration = MELDADEX.Licensing.GracePeriodManager.GetGracePeriodDuration();
            // Grace counts as started only when some time has been used and some is left. For
            // example, with a duration of 14 days, a remaining time of exactly 14 days or of zero
            // gives false, and 13 days gives true.
            bool inGracePeriod = graceDuration > TimeSpan.Zero
                                 && remaining.HasValue && remaining.Value > TimeSpan.Zero
                                 && remaining.Value < graceDuration;

            if (inGracePeriod && !this.graceModeNotified)
            {
                this.graceModeNotified = true;
                this.ShowGracePeriodStartedPopup();
            }
            else if (!inGracePeriod && this.graceModeNotified)
            {
                // Grace period has ended — re-arm for the next entry into grace.
                this.graceModeNotified = false;
            }
        }

        /// <summary>
        /// Shows a modal popup informing the operator that offline grace mode has started,
        /// including the remaining number of hours.
        /// </summary>
        private void ShowGracePeriodStartedPopup()
        {
            // Read again rather than passed in, and it gives up silently if no time remains by
            // now.
            TimeSpan? remaining = this.licenseService == null ? (TimeSpan?)null : this.licenseService.GetGracePeriodRemainingTime();
            if (!remaining.HasValue || remaining.Value <= TimeSpan.Zero)
            {
                return;
            }

            // Rounded up so a partial hour counts as a whole one. For example, 10.2 hours left is
            // shown as 11.
            int remainingHours = (int)Math.Ceiling(remaining.Value.TotalHours);
            string message = string.Format(Resource.License_Grace_Period_Started_Popup, remainingHours);

            // Marshal to the UI thread if needed.
            Form hostForm = Application.OpenForms != null && Application.OpenForms.Count > 0
                ? Application.OpenForms[0]
                : null;

            // The first open form is used as the UI-thread anchor. Invoke blocks the calling
            // thread until the operator closes the box.
            if (hostForm != null && hostForm.InvokeRequired)
            {
                hostForm.Invoke((Action)(() => MessageBox.Show(message, Resource.License_Message_Title, MessageBoxButtons.OK, MessageBoxIcon.Warning)));
                return;
            }

            // Reached on the UI thread, or when no form is open, in which case the box is shown
            // from the current thread.
            MessageBox.Show(message, Resource.License_Message_Title, MessageBoxButtons.OK, MessageBoxIcon.Warning);
        }

        #endregion

        #region License service

        /// <summary>
        /// Builds and initializes the single <see cref="MELDADEX.Licensing.MeldadexLicenseService"/> instance
        /// the first time it is needed.
        /// </summary>
        public void InitializeLicenseService()
        {
            // Makes the method idempotent, so CheckStartupConnectivity and ValidateLicense can
            // both call it without building a second service.
            if (this.licenseService != null)
            {
                return;
            }

            MELDADEX.Licensing.GraceConfiguration graceConfiguration = new MELDADEX.Licensing.GraceConfiguration
            {
                WatchDogInterval = this.licenseWatchDogInterval,
                PanicHeartbeat = this.panicHeartbeat,
                GraceHeartbeat = this.graceHeartbeat,
                GracePeriodMinutes = this.gracePeriodManagerCountdownTimeInMinutes * 60,
                ProductCode = LicenseProductCode,
                AppCode = LicenseProductCode,
            };

            // A missing configuration or LicenseSpring section leaves every default in place.
            rrConfigLicense licenseConfig = this.configuration == null ? null : this.configuration.LicenseSpring;
            if (licenseConfig != null)
            {
                // Each override is applied only when it is positive, so zero or negative settings
                // keep the default. A failed conversion is swallowed and the default stays.
                if (licenseConfig.WatchDogInterval > 0)
                {
                    try
                    {
                        graceConfiguration.WatchDogInterval = (uint)licenseConfig.WatchDogInterval;
                    }
                    catch
                    {
                    }
                }

                // The configured value is multiplied by 60 in a checked context. For example, 5
                // becomes 300, and a value large enough to overflow int throws OverflowException,
                // which is caught so the default of 60 stays.
                if (licenseConfig.PanicHeartbeat > 0)
                {
                    try
                    {
                        graceConfiguration.PanicHeartbeat = checked(licenseConfig.PanicHeartbeat * 60);
                    }
                    catch
                    {
                    }
                }

                if (licenseConfig.GraceHeartbeat > 0)
                {
                    try
                    {
                        graceConfiguration.GraceHeartbeat = checked(licenseConfig.GraceHeartbeat * 60);
                    }
                    catch
                    {
                    }
                }

                if (licenseConfig.GracePeriod > 0)
                {
                    try
                    {
                        // Assigned as it stands, without the 60 multiplier applied to the default.
                        graceConfiguration.GracePeriodMinutes = licenseConfig.GracePeriod;
                    }
                    catch
                    {
                    }
                }
            }

            SpringLicenseAdapter adapter = new SpringLicenseAdapter();
            LicenseMessages message = new LicenseMessages();
            // The two text callbacks are ignored. The notification callback maps the level to a
            // message box icon, the fourth callback runs actions on the UI thread, and the last
            // one ends the process with the code it is given.
            this.licenseService = new MELDADEX.Licensing.MeldadexLicenseService(
                adapter,
                message,
                (text, flag) => { },
                (text, flag) => { },
                (text, title, level) =>
                {
                    // Any failure to show the box is swallowed so the service's notification path
                    // does not throw.
                    try
                    {
                        // Error and Warning map to their icons, and any other level shows the
                        // information icon.
                        MessageBoxIcon icon = level == MELDADEX.Licensing.NotificationLevel.Error
                            ? MessageBoxIcon.Error
                            : (level == MELDADEX.Licensing.NotificationLevel.Warning ? MessageBoxIcon.Warning : MessageBoxIcon.Information);

                        MessageBox.Show(text, title, MessageBoxButtons.OK, icon);
                    }
                    catch
                    {
                    }
                },
                (action) =>
                {
                    // Uses the same first-form marshalling as the grace popup, and runs the action
                    // inline when no form is open or the caller is already on the UI thread.
                    Form hostForm = Application.OpenForms != null && Application.OpenForms.Count > 0
                        ? Application.OpenForms[0]
                        : null;

                    if (hostForm != null && hostForm.InvokeRequired)
                    {
                        hostForm.Invoke(action);
                        return;
                    }

                    action();
                },
                (exitCode) =>
                {
                    // Environment.Exit ends the process with the service-chosen code, so nothing
                    // after that call in the service runs.
                    Environment.Exit(exitCode);
                });

            // These literal keys are replaced only when both configured keys are non-blank. One
            // blank key keeps both literals.
            string apiKey = "YOUR_LICENSESPRING_API_KEY";
            string sharedKey = "YOUR_LICENSESPRING_SHARED_KEY";
            if (this.configuration != null
                && !string.IsNullOrWhiteSpace(this.configuration.LicenseSpring.ApiKey)
                && !string.IsNullOrWhiteSpace(this.configuration.LicenseSpring.SharedKey))
            {
                apiKey = this.configuration.LicenseSpring.ApiKey;
                sharedKey = this.configuration.LicenseSpring.SharedKey;
            }

            // The Global\ prefix puts a named Windows kernel object in the global namespace, so it
            // is visible across user sessions.
            const string sharedMutexName = "Global\\MELDADEXStoreManager";
            // The cast throws InvalidCastException if the current license object is not of this
            // generic base type.
            string instanceName = ((MELDADEXLicenseBase<MELDADEXLicenseSpringInitArgument>)MELDADEX.APP.Common.LicenseManager.License).InstanceName;

            // The AppCode passed here is the product code set above, because configuration never
            // overrides it.
            this.licenseService.Initialize(
                apiKey,
                sharedKey,
                LicenseProductCode,
                sharedMutexName,
                graceConfiguration.AppCode,
                instanceName,
                graceConfiguration);
        }

        /// <summary>
        /// Runs the startup connectivity check when a local license key file exists. Returns false when
        /// the application must not start; in that case, if no grace time remains, the operator is told why.
        /// </summary>
        public bool CheckStartupConnectivity()
        {
            // Without a local key file the database path applies, so there is nothing to check and
            // startup is allowed.
            if (!LocalLicenseKeyFileExists())
            {
                return true;
            }

            if (this.licenseService == null)
            {
                this.InitializeLicenseService();
            }

            // Uses the grace-aware status callback, so a status report during startup can trigger
            // the grace popup.
            MELDADEX.Licensing.GracePeriodStartupResult startupResult = this.licenseService.StartupConnectivity(
                this.onStatusUpdated);

            // A null result is treated as permission to start.
            if (startupResult != null && startupResult.ShouldExitApplication)
            {
                // The reason is shown only when no grace time remains. If grace time is left, the
                // app still does not start, but no message is shown here.
                TimeSpan? graceRemaining = this.licenseService == null ? (TimeSpan?)null : this.licenseService.GetGracePeriodRemainingTime();
                if (!graceRemaining.HasValue || graceRemaining.Value <= TimeSpan.Zero)
                {
                    try
                    {
                        MessageBox.Show(
                            Resource.License_Cannot_Start_Offline_Grace_Expired,
                            Resource.License_Message_Title,
                            MessageBoxButtons.OK,
                            MessageBoxIcon.Error);
                    }
                    catch
                    {
                    }
                }

                return false;
            }

            return true;
        }

        /// <summary>
        /// Validates the license. Without a local license key file the database license is checked;
        /// otherwise the license service validates the key, with an online check and a retry through
        /// the license dialog when the service keys are configured.
        /// </summary>
        public bool ValidateLicense()
        {
            // Initialized even on the database path, because the Expired branch falls back to the
            // service.
            if (this.licenseService == null)
            {
                this.InitializeLicenseService();
            }

            // The key file decides the path. Without it, only an Expired database state gets a
            // second chance through the service.
            if (!LocalLicenseKeyFileExists())
            {
                LicenseState state = this.GetDatabaseLicenseState();
                if (state == LicenseState.Valid)
                {
                    this.onStatusUpdated(string.Empty);
                    return true;
                }

                if (state == LicenseState.Expired)
                {
                    try
                    {
                        // Opens the license dialog so the operator can enter a key before the
                        // service validates. Exceptions from the dialog are ignored.
                        this.onLicenseRemoved();
                    }
                    catch
                    {
                    }

                    // A no-op removal callback is passed because the dialog was already shown just
                    // above.
                    if (this.licenseService.ValidateLicense(() => { }, text => this.onStatusUpdated(text)))
                    {
                        this.onStatusUpdated(string.Empty);
                        return true;
                    }
                }

                return false;
            }

            // On success the status line is cleared with an empty string. On failure the service
            // calls the dialog callback itself.
            if (this.licenseService.ValidateLicense(() => this.onLicenseRemoved(), text => this.onStatusUpdated(text)))
            {
                this.onStatusUpdated(string.Empty);
                return true;
            }

            // Returns true only when the server rejected the key, and in that case the process has
            // already been told to exit.
            if (this.HandleOnlineLicenseCheckFailure())
            {
                return false;
            }

            // This repeats the key check from InitializeLicenseService but also guards against a
            // null LicenseSpring section. Without both keys no retry is attempted.
            bool hasApiKeys = this.configuration != null &&
                              this.configuration.LicenseSpring != null &&
                              !string.IsNullOrWhiteSpace(this.configuration.LicenseSpring.ApiKey) &&
                              !string.IsNullOrWhiteSpace(this.configuration.LicenseSpring.SharedKey);

            if (!hasApiKeys)
            {
                return false;
            }

            // Second chance: the dialog is shown once more, then validation runs again with a
            // no-op removal callback.
            try
            {
                this.onLicenseRemoved();
            }
            catch
            {
            }

            if (this.licenseService.ValidateLicense(() => { }, text => this.onStatusUpdated(text)))
            {
                this.onStatusUpdated(string.Empty);
                return true;
            }

            return false;
        }

        /// <summary>
        /// When online, checks the local license against the license server. If the server rejects it,
        /// the license dialog is shown, the failure is reported, licensing is cleaned up and the
        /// application exits.
        /// </summary>
        private bool HandleOnlineLicenseCheckFailure()
        {
            // False means the online check did not find a rejected license, so the caller may go
            // on. This covers being offline, a missing manager or license, a passing check, and
            // any unexpected exception.
            bool handled;
            try
            {
                MELDADEXLicenseSpringBase<MELDADEXLicenseSpringInitArgument> licenseBase =
                    (MELDADEXLicenseSpringBase<MELDADEXLicenseSpringInitArgument>)MELDADEX.APP.Common.RMHCLicense.Instance;
                global::LicenseSpring.ILicenseManager licenseManager = licenseBase.GetLicenseManager();
                global::LicenseSpring.ILicense localLicense =
                    ((MELDADEXLicenseSpringBase<MELDADEXLicenseSpringInitArgument>)MELDADEX.APP.Common.RMHCLicense.Instance).GetLocalLicense();

                // IsOnline(false) is asked first, so when offline the server check is skipped and
                // offline grace handling stays with the service.
                if (licenseManager == null || localLicense == null || !licenseManager.IsOnline(false))
                {
                    return false;
                }

                try
                {
                    // Check throws LicenseSpringException when the server rejects the local
                    // license, and any other exception goes to the outer catch.
                    localLicense.Check(null, false);
                    handled = false;
                }
                catch (global::LicenseSpring.LicenseSpringException ex)
                {
                    // The dialog is shown before shutdown. If it throws, the outer catch returns
                    // false and the cleanup and exit below are skipped.
                    this.onLicenseRemoved();

                    MELDADEX.Licensing.MeldadexLicenseService service = this.licenseService;
                    if (service != null)
                    {
                        // A local copy of the field is taken and passed to the service's watchdog
                        // handler, so the failure is reported through the usual status path.
                        service.OnWatchdogException(ex, text => this.onStatusUpdated(text));
                    }

                    // Cleanup and dispose are each wrapped on their own, so a failure in one is
                    // traced and does not stop the exit.
                    try
                    {
                        ((MELDADEXLicenseSpringBase<MELDADEXLicenseSpringInitArgument>)MELDADEX.APP.Common.RMHCLicense.Instance)?.Cleanup();
                    }
                    catch (Exception cleanupException)
                    {
                        Trace.TraceWarning("[LICENSE] Cleanup failed: {0}", cleanupException);
                    }

                    try
                    {
                        this.licenseService?.Dispose();
                    }
                    catch (Exception disposeException)
                    {
                        Trace.TraceWarning("[LICENSE] License service dispose failed: {0}", disposeException);
                    }

                    // Ends the process with code 1, so the caller's return false is normally never
                    // reached.
                    Environment.Exit(1);
                    handled = true;
                }
            }
            catch
            {
                handled = false;
            }

            return handled;
        }

        /// <summary>
        /// Writes the grace checkpoint when the application exits.
        /// </summary>
        public void UpdateGraceOnExit()
        {
            // Exceptions are traced rather than thrown so that shutdown cannot fail here. With no
            // service, nothing is written.
            try
            {
                this.licenseService?.UpdateGraceOnExitSafe();
            }
            catch (Exception ex)
            {
                Trace.TraceWarning("[LICENSE] UpdateGraceOnExitSafe failed: {0}", ex);
            }
        }

        private static bool LocalLicenseKeyFileExists()
        {
            // The file lives under the machine-wide common application data folder, so every
            // Windows user account on the machine sees the same result.
            string path = Path.Combine(
                Environment.GetFolderPath(Environment.SpecialFolder.CommonApplicationData),
                "SelneRia",
                "Licensing",
                "rmhsm",
                "License.key");
            return File.Exists(path);
        }

        /// <summary>
        /// Reads the license stored in the database and checks the register against it.
        /// A license with fewer than 30 days left stays valid until it has expired.
        /// </summary>
        private LicenseState GetDatabaseLicenseState()
        {
            // A missing connection string is reported to the operator and gives Failed, so no
            // service retry follows.
            if (string.IsNullOrEmpty(AppSettings.Database.ConnectionString))
            {
                MessageBox.Show(Resource.MSG_BLANK_DATABASE_ERROR, Resource.STORE_OPR_MANAGER);
                return LicenseState.Failed;
            }

            // Starts as expired, so an invalid license stays Expired and triggers the service
            // fallback in ValidateLicense.
            bool isExpired = true;
            RR.ProdLicense.Rules.LicenseDescriptor license =
                MELDADEX.APP.Common.LicenseManager.GetLicense(AppSettings.Database.ConnectionString, StoreManagerAppId, false);
            if (license.Valid)
            {
                isExpired = false;
                if (license.ExpireDate.HasValue)
                {
                    // TimeSpan.Days truncates toward zero. Ten days left gives 10, which is not
                    // expired. Twelve hours past expiry gives 0, which is still not expired. Two
                    // days past gives -2, which is expired. Thirty or more days left never reaches
                    // the inner test, and a license with no expiry date stays valid.
                    TimeSpan remaining = license.ExpireDate.Value - DateTime.Now;
                    if (remaining.Days < 30)
                    {
                        isExpired = remaining.Days < 0;
                    }
                }
            }

            if (isExpired)
            {
                return LicenseState.Expired;
            }

            // The register check runs only for a license that is not expired, and its result
            // decides between Failed and Valid.
            LicenseValidator validator = new LicenseValidator();
            LicenseCheckArgs checkArgs = new LicenseCheckArgs();
            checkArgs.ConnectionString = AppSettings.Database.ConnectionString;
            // ExtData carries the licensed seat count. The unboxing cast requires a boxed int.
            checkArgs.LicenseCount = (int)license.ExtData;
            if (!validator.Validate(checkArgs, true))
            {
                return LicenseState.Failed;
            }

            return LicenseState.Valid;
        }

        #endregion

        #region Private class

        /// <summary>
        /// Checks that this register exists, is activated and is not already connected, then starts
        /// background polling of how many sessions of this database are connected.
        /// </summary>
        private class LicenseValidator
        {
            /// <summary>
            /// Written by the background worker thread and read by Validate on the calling thread.
            /// </summary>
            private int runningInstances;

            /// <summary>
            /// CheckRegister runs first and sets checkArgs.IsActivated, which the activation branch
            /// then reads.
            /// </summary>
            internal bool Validate(LicenseCheckArgs checkArgs, bool checkActivation)
            {
                if (!this.CheckRegister(checkArgs, checkActivation))
                {
                    return false;
                }

                // The activation result is reported here, after CheckRegister, because
                // CheckRegister only records an empty or failed terminal lookup and does not show
                // it.
                if (checkActivation)
                {
                    if (!checkArgs.IsActivated)
                    {
                        Dialog.HandleValidation(Resource.VAL_REGISTER_NO_NOT_ACTIVATED_V2_MLM);
                        return false;
                    }

                    if (this.runningInstances > checkArgs.LicenseCount)
                    {
                        MessageBox.Show(Resource.LBL_MAX_ALLOWED_LIC, Resource.STORE_OPR_MANAGER);
                        return false;
                    }
                }

                // Started only after every check passes. The worker runs for the life of the
                // process.
                BackgroundWorker worker = new BackgroundWorker { WorkerReportsProgress = true };
                worker.DoWork += this.CountRunningInstances;
                worker.RunWorkerAsync(checkArgs);
                return true;
            }

            private void CountRunningInstances(object sender, DoWorkEventArgs e)
            {
                LicenseCheckArgs checkArgs = (LicenseCheckArgs)e.Argument;
                if (AppSettings.Regiter == null && AppSettings.Regiter.Number == 0)
                {
                    throw new Exception(Resource.MSG_READCONFIG_FILE);
                }

                // The connection's ApplicationName becomes RMHBO_{catalog}:{register}. That makes
                // this session visible to the program-name queries in CheckRegister and in this
                // loop.
                SqlConnectionStringBuilder builder = new SqlConnectionStringBuilder(checkArgs.ConnectionString);
                string catalog = builder.InitialCatalog;
                builder.ApplicationName = string.Format("RMHBO_{0}:{1}", catalog, AppSettings.Regiter.Number);
                using (SqlConnection con = new SqlConnection(builder.ToString()))
                {
                    // The LIKE pattern counts sessions from every register connected to the same
                    // catalog, not only this one.
                    SqlCommand cmd = new SqlCommand(
                        "SELECT count(PROGRAM_NAME) FROM \r\n                                MASTER.DBO.SYSPROCESSES WHERE PROGRAM_NAME LIKE @ProgramName",
                        con);
                    cmd.Parameters.AddWithValue("@ProgramName", "RMHBO_" + catalog + ":%");
                    con.Open();

                    bool monitoring = true;
                    while (monitoring)
                    {
                        // The loop keeps the connection open and refreshes the count every 5
                        // seconds, because monitoring is never set to false.
                        this.runningInstances = Convert.ToInt32(cmd.ExecuteScalar());
                        Thread.Sleep(5000);
                    }
                }
            }

            private bool CheckRegister(LicenseCheckArgs checkArgs, bool checkActivation)
            {
                if (AppSettings.Regiter == null || AppSettings.Regiter.Number == 0)
                {
                    Dialog.HandleValidation(Resource.MSG_READCONFIG_FILE);
                }

                // Assumed activated until the terminal lookup below shows otherwise.
                checkArgs.IsActivated = true;
                SqlConnectionStringBuilder builder = new SqlConnectionStringBuilder(checkArgs.ConnectionString);
                string programName = string.Format("RMHBO_{0}:{1}", builder.InitialCatalog, AppSettings.Regiter.Number);
                // A seat count of 0 is treated as 1, so the TOP clause below always asks for at
                // least one terminal.
                int licenseCount = checkArgs.LicenseCount;
                if (licenseCount == 0)
                {
                    licenseCount = 1;
                }

                // Uses the global connection string directly instead of
                // checkArgs.ConnectionString, which is only used here to build the program name.
                using (SqlConnection con = new SqlConnection(AppSettings.Database.ConnectionString))
                {
                    con.Open();
                    SqlCommand cmd = new SqlCommand("SELECT ID FROM [REGISTER] WHERE NUMBER=@Number", con);
                    cmd.Parameters.AddWithValue("@Number", AppSettings.Regiter.Number);
                    // Convert.ToInt32 turns a null scalar into 0, so a register number with no row
                    // is reported as not in the database.
                    if (Convert.ToInt32(cmd.ExecuteScalar()) == 0)
                    {
                        Dialog.HandleValidation(Resource.MSG_REGISTER_NOT_IN_DATABASE);
                        return false;
                    }

                    // Activation counts a register only if it is among the first licenseCount
                    // terminals listed for this app.
                    if (checkActivation)
                    {
                        string terminalTable = "RR_AppTerminal";
                        string terminalQueryFormat = " SELECT R.Number From {0} T INNER JOIN \r\n                                                 REGISTER R ON T.RegisterID=R.ID Where T.AppID=@appID";
                        string terminalQuery = string.Format(terminalQueryFormat, terminalTable);
                        // The subscription terminal table is added to the query only if it exists
                        // as a base table. The two lists are joined with UNION, which removes
                        // duplicate numbers.
                        SqlCommand tableCommand = new SqlCommand(
                            "SELECT COUNT(*) FROM INFORMATION_SCHEMA.TABLES WHERE [TABLE_NAME]='MELDADEX_SubscriptionTerminal' AND TABLE_TYPE='BASE TABLE'",
                            con);
                        if (Convert.ToInt32(tableCommand.ExecuteScalar()) > 0)
                        {
                            terminalQuery = terminalQuery + " UNION " + string.Format(terminalQueryFormat, "MELDADEX_SubscriptionTerminal");
                        }

                        DataSet terminals = new DataSet();
                        try
                        {
                            // The seat count is formatted into TOP. For example, with 3 seats,
                            // only the first three listed registers are treated as activated.
                            SqlCommand terminalCommand = new SqlCommand(
                                string.Format("SELECT TOP {0} A.* FROM(" + terminalQuery + ")A", licenseCount),
                                con);
                            terminalCommand.Parameters.AddWithValue("@appID", StoreManagerAppId);
                            new SqlDataAdapter(terminalCommand).Fill(terminals);
                        }
                        catch (SqlException)
                        {
                            // A query failure does not stop the check. It marks the register as
                            // not activated, and Validate reports that.
                            checkArgs.IsActivated = false;
                        }

                        // No table or no rows means no terminals are activated. That is recorded,
                        // not reported, and the method goes on to the instance check.
                        if (terminals == null || terminals.Tables.Count <= 0)
                        {
                            checkArgs.IsActivated = false;
                        }
                        else if (terminals.Tables[0].Rows.Count == 0)
                        {
                            checkArgs.IsActivated = false;
                        }
                        else if (terminals.Tables[0].Select("Number='" + AppSettings.Regiter.Number + "'").Length == 0)
                        {
                            Dialog.HandleValidation(Resource.MSG_REGISTER_NOT_ACTIVATED_V2_MLM);
                            return false;
                        }
                    }

                    // An exact match on this register's program name finds a session that is
                    // already connected. That session may be another copy of the app or a running
                    // worker.
                    SqlCommand instanceCommand = new SqlCommand(
                        "SELECT count( PROGRAM_NAME) FROM MASTER.DBO.SYSPROCESSES WHERE PROGRAM_NAME = @ProgramName",
                        con);
                    instanceCommand.Parameters.AddWithValue("@ProgramName", programName);
                    // Any existing session for this register blocks startup.
                    if (Convert.ToInt32(instanceCommand.ExecuteScalar()) > 0)
                    {
                        Dialog.HandleValidation(Resource.MSG_MELDADEX_INSTANCE);
                        return false;
                    }
                }

                return true;
            }
        }

        /// <summary>
        /// Carries the inputs from GetDatabaseLicenseState to CheckRegister and the worker.
        /// CheckRegister also writes IsActivated back through it for Validate to read.
        /// </summary>
        private class LicenseCheckArgs
        {
            private string connectionString;
            private bool isActivated;
            private int licenseCount;

            public string ConnectionString
            {
                get { return this.connectionString; }
                set { this.connectionString = value; }
            }

            public bool IsActivated
            {
                get { return this.isActivated; }
                set { this.isActivated = value; }
            }

            public int LicenseCount
            {
                get { return this.licenseCount; }
                set { this.licenseCount = value; }
            }
        }

        #endregion
    }

}
