using System.Windows.Forms;
using RMSCONFIG.Model.Devices;

namespace RMSCONFIG.View.DebugControls
{
    public class DeviceControlProbeMeasurementDefinition : UserControl
    {
        public void SetDevice(BaseDevice d)
        {
        }
    }
}
