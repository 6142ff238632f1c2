/*
 * Shows the device's identify, factory and status data in one list, and its events merged with the
 * state log in another. The info list is rebuilt from _Dev whenever factory or status data are
 * updated or the language changes, and factory and status rows appear only once those reads are
 * done. The event list is filled only after Read events is clicked: the device call reads the
 * events, then the state log, and the follow-up renders both newest first. SetDevice must be
 * called before the control loads.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Windows.Forms;
using RMSCONFIG.Model;
using RMSCONFIG.Model.Devices;
using wDevicePortable.Driver.Event2;

namespace RMSCONFIG.View.Controls
{
    /// <summary>
    /// Info page: identify, factory and status data of the device, refreshed as they are read, and
    /// its event log (events and state log) read on request.
    /// </summary>
    public partial class DeviceControlInfo : UserControl
    {
        #region Fields
        /// <summary>
        /// Set by SetDevice; Load subscribes to its events, and UpdateInfo reads it without a null
        /// check.
        /// </summary>
        private BaseDevice _Dev;
        #endregion

        public DeviceControlInfo()
        {
            InitializeComponent();
        }

        public void SetDevice(BaseDevice d)
        {
            _Dev = d;
        }

        private void DeviceControlInfo_Load(object sender, EventArgs e)
        {
            if (DesignMode) return;
            EventHandler localize = (ss, ee) => Localize();
            // Factory and status updates share one handler, which rebuilds the whole list on the
            // control's thread.
            EventHandler update = (ss, ee) => this.BeginInvokeIfRequired(t => t.UpdateInfo());
            LanguageData.LanguageChanged += localize;
            _Dev.FactoryUpdated += update;
            _Dev.StatusUpdated += update;
            // Removing the same delegates on Dispose stops the device and the static language
            // event from calling into a disposed control.
            Disposed += (ss, ee) => { LanguageData.LanguageChanged -= localize; _Dev.FactoryUpdated -= update; _Dev.StatusUpdated -= update; };
            Localize();
        }

        private void UpdateInfo()
        {
            // The list is cleared and rebuilt as a whole; BeginUpdate and EndUpdate keep it from
            // repainting after each item.
            lvInfo.BeginUpdate();
            lvInfo.Items.Clear();
            var idn = _Dev.Identify;
            AddInfo("Common.Firmware", LanguageData.GetFirmwareName(idn.FirmwareId));
            // The same id as a number, next to its name above.
            AddInfo("Common.FirmwareId", (ushort)idn.FirmwareId);
            AddInfo("Common.PropertyId", idn.PropertyId);
            AddInfo("Common.FactoryId", idn.FactoryId);
            AddInfo("Common.StatusId", idn.StatusId);
            // Before this read has finished, the list holds only the identify rows.
            if (_Dev.FactoryReadDone.IsSet)
            {
                AddInfo("Common.DeviceSerial", _Dev.Factory.Serial);
                AddInfo("Common.RPC", _Dev.Factory.RPC);
                AddInfo("Common.HardwareVersion", _Dev.Factory.HardwareVersion);
                AddInfo("Common.FirmwareVersion", _Dev.Factory.FirmwareVersion);
                AddInfo("Common.ProductionDate", _Dev.Factory.ProductionDate.ToShortDateString());
            }
            if (_Dev.StatusReadDone.IsSet)
            {
                AddInfo("Common.DeviceTime", _Dev.Status.DeviceTime.ToLocalTime());
                AddInfo("Common.WriteProtection", LanguageData.GetText(_Dev.Status.WriteProtected ? "Common.On" : "Common.Off"));
                AddInfo("Common.LogCount", _Dev.Status.LogCount);
                // Four hex digits, e.g. 26 shows as 0x001A.
                AddInfo("Common.ErrorFlags", string.Format("0x{0:X4}", _Dev.Status.Errors));
            }
            lvInfo.EndUpdate();
        }

        private void AddInfo(string tag, object value)
        {
            // Convert.ToString formats numbers and dates in the current culture.
            lvInfo.Items.Add(new ListViewItem(new[] { LanguageData.GetText(tag), Convert.ToString(value) }));
        }

        private void btReadEvents_Click(object sender, EventArgs e)
        {
            this.StartDeviceCall(() =>
            {
                // The state log is read only when the events were read; the call's result is that
                // of ReadEvents alone.
                var ret = _Dev.ReadEvents();
                // Not every device keeps a state log; without one its list stays empty.
                if (ret)
                    _Dev.ReadStateLog();
                return ret;
            }, (t) => t.UpdateEvents());
        }

        private void UpdateEvents()
        {
            // A null StateLog is replaced by an empty list, so both sources can be merged.
            var entries = _Dev.Events.Events.Concat(_Dev.StateLog?.Entries ?? new List<EventEntry>());
            lvEvents.BeginUpdate();
            lvEvents.Items.Clear();
            // The merged entries are sorted newest first across both sources.
            foreach (var entry in entries.OrderByDescending(en => en.Timestamp))
            {
                // The event name is looked up by the EventId enum name of the entry's Id; an Id
                // outside the enum gives its number as that part of the key.
                lvEvents.Items.Add(new ListViewItem(new[]
                {
                    entry.Timestamp.ToLocalTime().ToString(),
                    LanguageData.GetText("AuditTrailNames." + (EventId)entry.Id),
                    entry.Description
                }));
            }
            lvEvents.EndUpdate();
        }

        private void Localize()
        {
            LanguageData.Localize(this);
            chName.Text = LanguageData.GetText("Common.Name");
            chValue.Text = LanguageData.GetText("Common.MeasurementValue");
            chTimestamp.Text = LanguageData.GetText("Common.Timestamp");
            chEvent.Text = LanguageData.GetText("Common.Event");
            chDescription.Text = LanguageData.GetText("Common.Description");
            UpdateInfo();
            // Events stays null until the first read; only after that is the event list
            // re-rendered in the new language.
            if (_Dev.Events != null)
                UpdateEvents();
        }
    }
}
