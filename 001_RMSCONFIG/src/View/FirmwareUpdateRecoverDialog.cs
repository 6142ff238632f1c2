using System.Collections.Generic;
using System.Windows.Forms;

namespace RMSCONFIG.View
{
    public class FirmwareUpdateRecoverDialog : Form
    {
        public FirmwareUpdateRecoverDialog(Controller.Devices.RfDeviceController controller)
        {
        }

    }
}
