using System.Windows.Forms;
using RMSCONFIG.Model.Devices;

namespace RMSCONFIG.View.Controls
{
    public class DeviceControlProperties : UserControl
    {
        public void SetDevice(BaseDevice d)
        {
        }
    }
}
