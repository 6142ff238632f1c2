using System.Collections.Generic;
using System.Windows.Forms;
using static wDevicePortable.Driver.SAG._SAGData;
namespace RMSCONFIG.View
{
    public class SAGAddDevicesDialog : Form
    {
        public SAGAddDevicesDialog(Model.Devices.StandaloneGatewayDevice device, List<SearchResult> results)
        {
        }

    }
}
