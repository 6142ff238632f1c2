/*
 * Builds one ResourceManager over this assembly's embedded resources on first use and returns two
 * bitmaps by name, looked up in the culture held in Culture.
 */
using System.Drawing;
using System.Globalization;
using System.Resources;

namespace RMSCONFIG.Properties
{
    /// <summary>
    /// Access to the pictures in Resources.resx (placeholder art).
    /// </summary>
    internal static class Resources
    {
        private static ResourceManager _ResourceManager;

        internal static ResourceManager ResourceManager
        {
            get
            {
                if (_ResourceManager == null)
                    _ResourceManager = new ResourceManager("RMSCONFIG.Properties.Resources", typeof(Resources).Assembly);
                return _ResourceManager;
            }
        }

        /// <summary>
        /// Left null, GetObject uses the current UI culture for the lookup.
        /// </summary>
        internal static CultureInfo Culture { get; set; }

        /// <summary>
        /// GetObject returns null when the name is absent, so the cast then yields null rather than
        /// throwing.
        /// </summary>
        internal static Bitmap RMS_illustration_Quer { get { return (Bitmap)ResourceManager.GetObject("RMS_illustration_Quer", Culture); } }

        internal static Bitmap Icon_Warning_Small { get { return (Bitmap)ResourceManager.GetObject("Icon_Warning_Small", Culture); } }
    }
}
