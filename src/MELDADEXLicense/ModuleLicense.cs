namespace MELDADEXLicense
{
    /// <summary>
    /// Licence of a module.
    /// </summary>
    public class ModuleLicense
    {
        /// <summary>
        /// Creates the licence of a module.
        /// </summary>
        /// <param name="valid">Whether the module is registered</param>
        public ModuleLicense(bool valid)
        {
            this.Descriptor = new LicenseDescriptor(valid);
        }

        /// <summary>
        /// State of the licence.
        /// </summary>
        public LicenseDescriptor Descriptor { get; }
    }

    /// <summary>
    /// State of a licence.
    /// </summary>
    public class LicenseDescriptor
    {
        /// <summary>
        /// Creates the state of a licence.
        /// </summary>
        public LicenseDescriptor(bool valid)
        {
            this.Valid = valid;
        }

        /// <summary>
        /// Whether the licence is valid.
        /// </summary>
        public bool Valid { get; }
    }
}
