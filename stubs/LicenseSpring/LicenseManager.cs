// Stand-in for the LicenseSpring licensing SDK. There is no licence server here: no licence is ever
// active on this computer, and every activation is refused with a message. It grants nothing.
using System;

namespace LicenseSpring
{
    /// <summary>
    /// An activated licence.
    /// </summary>
    public interface ILicense
    {
    }

    /// <summary>
    /// Keeps the licence of this computer.
    /// </summary>
    public interface ILicenseManager
    {
        /// <summary>
        /// The licence active on this computer, or null.
        /// </summary>
        ILicense CurrentLicense();

        /// <summary>
        /// Activates a licence on this computer.
        /// </summary>
        ILicense ActivateLicense(LicenseID id);
    }

    /// <summary>
    /// Identifies a licence by its key.
    /// </summary>
    public class LicenseID
    {
        private LicenseID(string key)
        {
            this.Key = key;
        }

        /// <summary>
        /// The licence key.
        /// </summary>
        public string Key { get; }

        /// <summary>
        /// The licence with this key.
        /// </summary>
        public static LicenseID FromKey(string key)
        {
            return new LicenseID(key);
        }
    }

    /// <summary>
    /// A licensing request that failed.
    /// </summary>
    public class LicenseSpringException : Exception
    {
        /// <summary>
        /// Creates the exception with its reason.
        /// </summary>
        public LicenseSpringException(string message) : base(message)
        {
        }
    }

    /// <summary>
    /// The stand-in licence manager: nothing is active and nothing can be activated.
    /// </summary>
    public class LicenseManager : ILicenseManager
    {
        private static readonly LicenseManager instance = new LicenseManager();

        /// <summary>
        /// The one licence manager.
        /// </summary>
        public static ILicenseManager GetInstance()
        {
            return instance;
        }

        /// <inheritdoc/>
        public ILicense CurrentLicense()
        {
            return null;
        }

        /// <inheritdoc/>
        public ILicense ActivateLicense(LicenseID id)
        {
            throw new LicenseSpringException($"The licence key '{id.Key}' cannot be activated: no licence server can be reached.");
        }
    }
}
