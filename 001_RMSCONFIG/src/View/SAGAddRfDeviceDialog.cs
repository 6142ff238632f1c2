using System.Collections.Generic;
using System.Windows.Forms;

namespace RMSCONFIG.View
{
    public class SAGAddRfDeviceDialog : Form
    {
        public SAGAddRfDeviceDialog(Model.Devices.StandaloneGatewayDevice device, wDevicePortable.Driver.RfInit.RfInitRequestData data)
        {
        }

    }
}
