/*
 * Downloads an XML update description from a fixed HTTPS address and, when its version is newer
 * than the running assembly, shows a dialog offering the update. CheckUpdate calls
 * LoadRemoteInformation, which downloads and deserializes UpdateInformation and turns any failure
 * into null, so a failed check shows nothing.
 */
using System.Windows.Forms;
using RMSCONFIG.Tools;
using RMSCONFIG.View;
using wDevicePortable.PlattformImplementations;
using System;
using System.Xml.Serialization;
using System.Reflection;

namespace RMSCONFIG.Model
{
    /// <summary>
    /// Provides methods to check and get newer software version
    /// </summary>
    public static class SoftwareUpdate
    {
        public static void CheckUpdate() 
        {
            UpdateInformation update = LoadRemoteInformation();
            Version current = System.Reflection.Assembly.GetExecutingAssembly().GetName().Version;
            if (update != null && update.OnlineVersion > current)
            {
                UpdateSoftwareDialog usd = new UpdateSoftwareDialog(update);
                usd.TopMost = true;
                // ShowDialog blocks until the user closes the dialog.
                usd.ShowDialog();
            }
        }

        /// <summary>
        /// Loads information from update server
        /// </summary>
        /// <returns>NULL on error, else filled update information</returns>
        private static UpdateInformation LoadRemoteInformation()
        {
            try
            {
                UriBuilder bu = new UriBuilder()
                {
                    Scheme = "https",
                    Host = "www2.vendor.example",
                    Path = "div/me/rmsconfig/update.xml",
                };

                byte[] tmp = null;
                using (TimeoutWebClient wc = new TimeoutWebClient(2000))
                {
                    tmp = wc.DownloadData(bu.ToString());
                }
                return OSImpl.XMLSerialization.XMLDeSerialize<UpdateInformation>(false,tmp);
            }
            catch (Exception)
            {
            }
            // Reached on every failure, including network errors, timeouts and invalid XML.
            return null;
        }
    }

    /// <summary>
    /// Contains information about software update
    /// </summary>
    public class UpdateInformation 
    {
        /// <summary>
        /// The serialized version text. OnlineVersion parses it with Version.Parse on every read,
        /// which throws for a null or malformed string.
        /// </summary>
        public string OnlineVersionStr { get; set; }
        /// <summary>
        /// Version available online, parsed from OnlineVersionStr
        /// </summary>
        [XmlIgnore]
        public Version OnlineVersion { get { return Version.Parse(OnlineVersionStr); } set { OnlineVersionStr = value.ToString(); } }
        public string DownloadURL { get; set; }
        public string ReleaseNotesURL { get; set; }
    }
}
