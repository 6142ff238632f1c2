using System.Windows.Forms;
using RMSCONFIG.Model.Devices;

namespace RMSCONFIG.View.Controls
{
    public class DeviceControlAdjust : UserControl
    {
        public void SetDevice(BaseDevice d)
        {
        }
    }
}
