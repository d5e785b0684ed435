/*
 * Adapts the shared LicenseManager.License instance to the ILicenseAdapter contract. Initialize
 * configures that instance, and the other methods read its license manager, local license and
 * configuration, treating a null from any of them as offline, unlicensed or nothing to do.
 * Failures from a local license check go through TranslateException, which sorts library
 * exceptions into Fatal or Transient results.
 */
using LicenseSpring;
using MELDADEX.APP.Common;
using MELDADEX.Framework.Arguments;
using MELDADEX.Licensing;
using System;
using System.IO;


internal class SpringLicenseAdapter : ILicenseAdapter
{
    /// <summary>
    /// Set only after the library's Initialize returns, so it stays false if that call throws.
    /// </summary>
    private bool _initialized;
    public bool IsInitialized => _initialized;

    public void Initialize(string apiKey, string sharedKey, string productCode, string licenseFilePath, string mutexName, string instanceName)
    {
        // Blank or whitespace keys are replaced by fixed literals. The license file path and mutex
        // name are fixed values built here.
        var arg = new MELDADEXLicenseSpringInitArgument
        {
            ApiKey = string.IsNullOrWhiteSpace(apiKey) ? "YOUR_API_KEY" : apiKey,
            SharedKey = string.IsNullOrWhiteSpace(sharedKey) ? "YOUR_SHARED_KEY" : sharedKey,
            ProductCode = string.IsNullOrWhiteSpace(productCode) ? "YOUR_PRODUCT_CODE" : productCode,
            Logger = null,
            LicenseFilePath = Path.Combine(Environment.GetFolderPath(Environment.SpecialFolder.CommonApplicationData), "SelneRia", "Licensing", "rmhsm"),
            MutexName = "Global\\MELDADEXStoreManager",
        };
        LicenseManager.License.Initialize(arg);
        _initialized = true;
    }

    public bool IsOnline()
    {
        ILicenseManager lm = LicenseManager.License.GetLicenseManager();
        if (lm == null)
            return false;

        return lm.IsOnline(false);
    }

    public bool HasLocalLicense() => LicenseManager.License.GetLocalLicense() != null;

    public LicenseCheckResult CheckLocalLicense()
    {
        ILicense lic = LicenseManager.License.GetLocalLicense();
        ILicenseManager lm = LicenseManager.License.GetLicenseManager();
        // A missing license or manager is reported as Transient rather than Fatal, so the caller
        // may retry later.
        if (lic == null || lm == null)
            return LicenseCheckResult.Transient("No local license");
        try
        {
            // Check signals failure by throwing, which is why the result comes from the exception
            // mapping below.
            lic.Check(null, false);
            return LicenseCheckResult.Ok();
        }
        catch (Exception ex)
        {
            return TranslateException(ex);
        }
    }

    public void ActivateByKey(string key)
    {
        try
        {
            var lm = LicenseManager.License.GetLicenseManager();
            if (lm == null)
                return;

            if (string.IsNullOrWhiteSpace(key) || lm == null)
                return;

            // Errors here are caught and dropped, so a caller learns the outcome only through
            // HasLocalLicense or CheckLocalLicense.
            lm.ActivateLicense(LicenseID.FromKey(key));
        }
        catch { }
    }

    public LicenseInfo GetLicenseInfo()
    {
        ILicense lic = LicenseManager.License.GetLocalLicense();
        if (lic == null)
            return new LicenseInfo { Mode = "Unregistered" };

        return new LicenseInfo
        {
            Mode = lic.IsTrial() ? "Trial" : "Registered",
            ExpiryDate = default(DateTime?),
            Details = lic.Id()?.Key,
            HardwareId = LicenseManager.License.GetConfiguration()?.HardwareID,
            InstanceName = LicenseManager.License.InstanceName,
        };
    }

    public void ApplyInstanceNameHardwareIdSuffixIfPresent()
    {
        try
        {
            var cfg = LicenseManager.License.GetConfiguration();
            if (cfg == null)
                return;

            if (string.IsNullOrWhiteSpace(LicenseManager.License.InstanceName))
                return;

            // For hardware ID "ABC" and instance name "store2", the extended option becomes
            // "ABC_store2", giving each named instance its own hardware ID.
            cfg.ExtendedOptions.HardwareID = cfg.HardwareID + "_" + LicenseManager.License.InstanceName;
        }
        catch { }
    }

    public LicenseCheckResult TranslateException(Exception ex)
    {
        if (ex is MaxFloatingReachedException)
            return LicenseCheckResult.Fatal("Exceeded the maximum simultaneous users", true);
        // These license states end as Fatal with the library's message. Any other exception,
        // network ones included, ends as Transient.
        if (ex is LicenseDisabledException || ex is LicenseInactiveException || ex is LicenseDeletedException || ex is TrialLicenseExpiredException)
            return LicenseCheckResult.Fatal(ex.Message, false);
        else if (ex is NetworkException)
            return LicenseCheckResult.Transient(ex.Message);

        return LicenseCheckResult.Transient(ex.Message);
    }

}
