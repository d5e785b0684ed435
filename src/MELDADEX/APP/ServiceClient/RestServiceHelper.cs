using MELDADEX.APP.Common;
using System.Net;

namespace MELDADEX.APP.ServiceClient
{
    /// <summary>
    /// Calls to the site controller's service.
    /// </summary>
    public static class RestServiceHelper
    {
        /// <summary>
        /// Whether the site controller of the settings answers.
        /// </summary>
        public static bool CheckServerHealth()
        {
            try
            {
                var request = WebRequest.Create(AppSettings.Database.SiteController);
                request.Timeout = 5000;
                using (request.GetResponse())
                    return true;
            }
            catch (WebException)
            {
                return false;
            }
        }
    }
}
