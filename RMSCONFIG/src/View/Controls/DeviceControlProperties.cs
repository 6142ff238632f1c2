/*
 * Lets the user view and change the settings of the device given to SetDevice, with each button
 * handing its device call to StartDeviceCall. On load the control subscribes to language changes
 * and to the device's PropertiesUpdated, removes both on dispose, and fills itself through
 * UpdateProperties. UpdateProperties picks the visible buttons and rows from the device type and
 * its capabilities. Once the first properties read has finished, it also puts the properties
 * object into the grid. Firmware update picks a file and reports progress in its own bar.
 */
using System;
using System.Windows.Forms;
using RMSCONFIG.Model;
using RMSCONFIG.Model.Devices;
using wDevicePortable.Driver.Properties;

namespace RMSCONFIG.View.Controls
{
    /// <summary>
    /// Settings page: the device properties read, edited in a property grid and written; write
    /// protection on/off, the Modbus address of an RTU device, reset and firmware update where the
    /// device has them.
    /// </summary>
    public partial class DeviceControlProperties : UserControl
    {
        #region Fields
        private BaseDevice _Dev;
        #endregion

        public DeviceControlProperties()
        {
            InitializeComponent();
        }

        public void SetDevice(BaseDevice d)
        {
            _Dev = d;
        }

        private void DeviceControlProperties_Load(object sender, EventArgs e)
        {
            if (DesignMode) return;
            EventHandler localize = (ss, ee) => LanguageData.Localize(this);
            // The handler goes through BeginInvokeIfRequired so that UpdateProperties touches the
            // controls on the UI thread, whichever thread raises PropertiesUpdated.
            EventHandler update = (ss, ee) => this.BeginInvokeIfRequired(t => t.UpdateProperties());
            LanguageData.LanguageChanged += localize;
            LanguageData.Localize(this);
            _Dev.PropertiesUpdated += update;
            Disposed += (ss, ee) => { LanguageData.LanguageChanged -= localize; _Dev.PropertiesUpdated -= update; };
            // Fills the page at once instead of waiting for the next PropertiesUpdated.
            UpdateProperties();
        }

        private void UpdateProperties()
        {
            // A radio device knows what it supports only after its identify was read, which comes
            // before its properties.
            btWriteProtectionOn.Visible = btWriteProtectionOff.Visible = !(_Dev is RfDevice);
            btReset.Visible = _Dev.HasDeviceReset();
            btFirmwareUpdate.Visible = pbFirmware.Visible = _Dev.HasFirmwareUpdate();
            // Properties that are not Modbus RTU give null here, which hides the address row.
            var rtu = _Dev.Properties as IPropertiesData_Modbus_RTU;
            flpAddress.Visible = rtu != null;
            // Until the first read has finished, only visibility is set; the grid and the address
            // field keep their previous contents.
            if (!_Dev.PropertiesReadDone.IsSet)
                return;
            if (rtu != null)
                nudAddress.Value = rtu.Address;
            // Refresh redraws the values even when the same object is selected again.
            pgProperties.SelectedObject = _Dev.Properties;
            pgProperties.Refresh();
        }

        private void btRead_Click(object sender, EventArgs e)
        {
            this.StartDeviceCall(() => _Dev.ReadProperties(), null);
        }

        private void btWrite_Click(object sender, EventArgs e)
        {
            this.StartDeviceCall(() => _Dev.WriteProperties(), null);
        }

        private void btWriteProtectionOn_Click(object sender, EventArgs e)
        {
            this.StartDeviceCall(() => _Dev.SetWriteProtection(true), null);
        }

        private void btWriteProtectionOff_Click(object sender, EventArgs e)
        {
            this.StartDeviceCall(() => _Dev.SetWriteProtection(false), null);
        }

        private void btChangeAddress_Click(object sender, EventArgs e)
        {
            // The address field allows 0 to 255, so the cast to byte keeps the value (for example,
            // 247 stays 247); it is read on the UI thread before the call starts.
            byte address = (byte)nudAddress.Value;
            // Afterwards the grid is refreshed, since it shows the same properties object that
            // carries the address.
            this.StartDeviceCall(() => _Dev.ChangeNetAddress(address), (t) => t.pgProperties.Refresh());
        }

        private void btReset_Click(object sender, EventArgs e)
        {
            if (MessageBox.Show(LanguageData.GetText("Sentences.ResetDevice"),
                                LanguageData.GetText("Common.Reset"),
                                MessageBoxButtons.OKCancel,
                                MessageBoxIcon.Question) == DialogResult.OK)
            {
                this.StartDeviceCall(() => _Dev.ResetDevice(), null);
            }
        }

        private void btFirmwareUpdate_Click(object sender, EventArgs e)
        {
            using (var ofd = new OpenFileDialog())
            {
                string ext = _Dev.GetFirmwareUpdateExtensions();
                // For an extension list X the filter becomes "Firmware (X)|X": the localized label
                // followed by the pattern the dialog matches.
                ofd.Filter = string.Format("{0} ({1})|{1}", LanguageData.GetText("Common.Firmware"), ext);
                if (ofd.ShowDialog(this) != DialogResult.OK)
                    return;
                // The file name is copied out before the dialog is disposed at the end of the
                // using block.
                string file = ofd.FileName;
                pbFirmware.Value = 0;
                this.StartDeviceCall(() => _Dev.UpdateFirmware(file, (count, max) =>
                {
                    this.BeginInvokeIfRequired((t) =>
                    {
                        // Setting Maximum before Value keeps Value within range when the maximum
                        // grows.
                        t.pbFirmware.Maximum = max;
                        t.pbFirmware.Value = count;
                    });
                }), null);
            }
        }
    }
}
