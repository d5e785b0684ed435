using LicenseSpring;

namespace MELDADEX.APP.Common
{
    /// <summary>
    /// The store manager's licence, kept by the licensing library.
    /// </summary>
    public class RMHCLicense
    {
        private readonly ILicenseManager manager = LicenseManager.GetInstance();

        /// <summary>
        /// The program's one licence.
        /// </summary>
        public static RMHCLicense Instance { get; } = new RMHCLicense();

        /// <summary>
        /// The licence activated on this computer, or null.
        /// </summary>
        public ILicense GetLocalLicense()
        {
            return manager.CurrentLicense();
        }

        /// <summary>
        /// Activates a licence key on this computer; throws <see cref="LicenseSpringException"/>
        /// with the reason when it is refused.
        /// </summary>
        public ILicense ActivateByKey(string key)
        {
            return manager.ActivateLicense(LicenseID.FromKey(key));
        }
    }
}
