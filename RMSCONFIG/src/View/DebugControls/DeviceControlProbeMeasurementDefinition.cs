/*
 * Shows the bound device's measurement definition in a property grid once a read has completed.
 * The buttons start a read or a write through StartDeviceCall, and the grid is refreshed each time
 * the device raises MeasurementDefinitionUpdated.
 */
using System;
using System.Windows.Forms;
using RMSCONFIG.Model;
using RMSCONFIG.Model.Devices;

namespace RMSCONFIG.View.DebugControls
{
    /// <summary>
    /// Measurement definition page (debug flag only): the device's measurement definition read,
    /// edited in a property grid and written.
    /// </summary>
    public partial class DeviceControlProbeMeasurementDefinition : UserControl
    {
        #region Fields
        private BaseDevice _Dev;
        #endregion

        public DeviceControlProbeMeasurementDefinition()
        {
            InitializeComponent();
        }

        /// <summary>
        /// Must be called before the control loads, because the Load handler subscribes to _Dev and
        /// UpdateDefinition reads it with no null check.
        /// </summary>
        public void SetDevice(BaseDevice d)
        {
            _Dev = d;
        }

        private void DeviceControlProbeMeasurementDefinition_Load(object sender, EventArgs e)
        {
            if (DesignMode) return;
            EventHandler localize = (ss, ee) => LanguageData.Localize(this);
            EventHandler update = (ss, ee) => this.BeginInvokeIfRequired(t => t.UpdateDefinition());
            LanguageData.LanguageChanged += localize;
            LanguageData.Localize(this);
            _Dev.MeasurementDefinitionUpdated += update;
            // Both handlers are kept in locals so the same delegate instances can be removed on
            // dispose; otherwise the device and the static LanguageData event would keep
            // referencing this control.
            Disposed += (ss, ee) => { LanguageData.LanguageChanged -= localize; _Dev.MeasurementDefinitionUpdated -= update; };
            UpdateDefinition();
        }

        private void UpdateDefinition()
        {
            // Until MeasurementDefinitionReadDone is set, the grid shows nothing.
            pgDefinition.SelectedObject = _Dev.MeasurementDefinitionReadDone.IsSet ? _Dev.MeasurementDefinition : null;
            pgDefinition.Refresh();
        }

        private void btRead_Click(object sender, EventArgs e)
        {
            this.StartDeviceCall(() => _Dev.ReadMeasurementDefinition(), null);
        }

        private void btWrite_Click(object sender, EventArgs e)
        {
            this.StartDeviceCall(() => _Dev.WriteMeasurementDefinition(), null);
        }
    }
}
