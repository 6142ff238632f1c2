using System.Collections.Generic;
using System.Windows.Forms;

namespace RMSCONFIG.View
{
    public class RfDeviceSearchDialog : Form
    {
        public RfDeviceSearchDialog()
        {
        }
        public void SetPairTextTag(string tag)
        {
        }
    }
}
