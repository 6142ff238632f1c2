using System.Collections.Generic;
using System.Windows.Forms;

namespace RMSCONFIG.View
{
    public class UdpEthConfigDialog : Form
    {
        public UdpEthConfigDialog(Model.FoundDevice device)
        {
        }

    }
}
