using System;
using System.IO;
using System.Security.AccessControl;
using System.Security.Principal;

namespace MELDADEX.APP.Common
{
    /// <summary>
    /// Files and folders that every user of the computer shares.
    /// </summary>
    public static class ConfigFile
    {
        /// <summary>
        /// Lets the computer's users change the folder and what it holds. Only Windows keeps access
        /// lists; elsewhere the folder keeps the permissions it has.
        /// </summary>
        public static void AddDirectoryPermissions(string path)
        {
            if (Environment.OSVersion.Platform != PlatformID.Win32NT)
                return;

            var directory = new DirectoryInfo(path);
            DirectorySecurity security = directory.GetAccessControl();
            security.AddAccessRule(new FileSystemAccessRule(new SecurityIdentifier(WellKnownSidType.BuiltinUsersSid, null), FileSystemRights.Modify,
                InheritanceFlags.ContainerInherit | InheritanceFlags.ObjectInherit, PropagationFlags.None, AccessControlType.Allow));
            directory.SetAccessControl(security);
        }
    }
}
