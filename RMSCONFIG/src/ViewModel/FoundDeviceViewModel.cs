/*
 * One display row for a found device. It keeps the original FoundDevice and shows its fields as
 * text, together with a network status icon.
 */
using System.Drawing;
using System.Windows.Forms;
using wDevicePortable.Driver;

namespace RMSCONFIG.ViewModel
{
    public class FoundDeviceViewModel
    {
        public Model.FoundDevice FDHolder { get; set; }
        public string Serial { get; set; }
        public string RPC { get; set; }
        public string PortTypeAddress { get; set; } // COM3 / USB / Addr / IP
        public string TypeName { get; set; }
        public bool NetNotAvailable { get; set; }

        private static readonly Bitmap EMPTY_BMP = new Bitmap(1, 1);
        /// <summary>
        /// Returns the small warning icon when NetNotAvailable is set. Otherwise it returns one
        /// shared 1×1 bitmap, so a bitmap is always returned and never null.
        /// </summary>
        public Bitmap NetworkStatus { get { return NetNotAvailable ? Properties.Resources.Icon_Warning_Small : EMPTY_BMP; } }
    }
}
