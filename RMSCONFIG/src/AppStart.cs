using System;
using System.Windows.Forms;
using RMSCONFIG.Controller;
using RMSCONFIG.Model;

namespace RMSCONFIG
{
    /// <summary>
    /// Entry point and the program-wide constants.
    /// </summary>
    public static class AppStart
    {
        #region Constants
        /// <summary>
        /// How long measurement and RSSI history is kept; the RSSI view's widest span shows all of it.
        /// </summary>
        public static readonly TimeSpan KEEPTIME = TimeSpan.FromHours(2);

        /// <summary>
        /// Debug pages such as the measurement definition; only the exact "True" in App.config enables them.
        /// </summary>
        public static readonly bool DBG_FLAG = AppSettings.GetConfigValue("DebugFlag") == "True";
        #endregion

        [STAThread]
        public static void Main()
        {
            Application.EnableVisualStyles();
            Application.SetCompatibleTextRenderingDefault(false);
            new MainController().Start();
        }
    }
}
