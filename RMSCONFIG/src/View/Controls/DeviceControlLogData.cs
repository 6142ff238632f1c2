/*
 * Runs the log download on a worker task and brings the result back to the UI. btDownload_Click
 * reads the date range, creates a fresh abort event and starts the task. The task's progress
 * callback and its continuation both post back through BeginInvokeIfRequired. While the task runs,
 * SetDownloading locks the inputs and enables only abort; EndDownload unlocks them and opens
 * LogDataDialog on success. btAbort_Click signals the event of the running download, and deleting
 * the log asks for confirmation first.
 */
using System;
using System.Globalization;
using System.Threading;
using System.Threading.Tasks;
using System.Windows.Forms;
using RMSCONFIG.Model;
using RMSCONFIG.Model.Devices;
using wDevicePortable.Driver.Log;

namespace RMSCONFIG.View.Controls
{
    /// <summary>
    /// Log data page: downloads the log of a time range with progress and abort and shows it in the
    /// log dialog; deletes the device's log.
    /// </summary>
    public partial class DeviceControlLogData : UserControl
    {
        #region Fields
        private BaseDevice _Dev;
        /// <summary>
        /// Abort event of the latest download; each download creates its own, and btAbort_Click
        /// sets whichever one is current.
        /// </summary>
        private ManualResetEventSlim _AbortRequest;
        #endregion

        public DeviceControlLogData()
        {
            InitializeComponent();
        }

        public void SetDevice(BaseDevice d)
        {
            _Dev = d;
        }

        private void DeviceControlLogData_Load(object sender, EventArgs e)
        {
            if (DesignMode) return;
            EventHandler localize = (ss, ee) => LanguageData.Localize(this);
            LanguageData.LanguageChanged += localize;
            // LanguageChanged is a static event, so without this removal it would keep calling
            // Localize on the disposed control.
            Disposed += (ss, ee) => LanguageData.LanguageChanged -= localize;
            LanguageData.Localize(this);
            // Both pickers show the date and the time in the current culture's short patterns, so
            // the range can include a time of day.
            dtpFrom.CustomFormat = dtpTo.CustomFormat = CultureInfo.CurrentCulture.DateTimeFormat.ShortDatePattern + " " + CultureInfo.CurrentCulture.DateTimeFormat.ShortTimePattern;
            // Ends tomorrow; the device stops at its current time.
            dtpFrom.Value = DateTime.Today.AddDays(-1);
            dtpTo.Value = DateTime.Today.AddDays(1);
        }

        private void btDownload_Click(object sender, EventArgs e)
        {
            // The picker values are read here on the UI thread, because the task below runs off
            // it.
            DateTime from = dtpFrom.Value;
            DateTime to = dtpTo.Value;
            // The local copy keeps the continuation tied to this download's own event even after a
            // later download replaces the field.
            var abort = _AbortRequest = new ManualResetEventSlim();
            SetDownloading(true);
            LogData data = null;
            var ts = new Task<ActionResult>(() =>
            {
                return _Dev.DownloadLogData(from, to, abort, out data, (count, max) =>
                {
                    this.BeginInvokeIfRequired((t) =>
                    {
                        t.pbDownload.Style = ProgressBarStyle.Blocks;
                        // Maximum is set before Value, since a Value above the old Maximum would
                        // throw; a report of 30 of 120 shows a quarter-full bar.
                        t.pbDownload.Maximum = max;
                        t.pbDownload.Value = count;
                    });
                });
            });
            ts.ContinueWith((rt) =>
            {
                this.BeginInvokeIfRequired((t) =>
                {
                    // A faulted task has no Result to read, so it is reported as a failure; data
                    // was filled in by the task before this continuation runs.
                    t.EndDownload(rt.IsFaulted ? ActionResult.Failed() : rt.Result, data, abort.IsSet);
                });
            });
            ts.Start();
        }

        private void EndDownload(ActionResult result, LogData data, bool aborted)
        {
            SetDownloading(false);
            // An aborted download shows neither an error nor the dialog.
            if (aborted)
                return;
            if (!result)
            {
                ControlExtensions.ShowDeviceError(result);
                return;
            }
            // SetDownloading has just reset the bar to zero, so it is filled here to show that the
            // download completed.
            pbDownload.Value = pbDownload.Maximum;
            using (var dialog = new LogDataDialog())
            {
                dialog.SetData(_Dev, data);
                dialog.ShowDialog(ParentForm);
            }
        }

        private void SetDownloading(bool downloading)
        {
            Cursor = downloading ? Cursors.WaitCursor : Cursors.Default;
            btDownload.Enabled = btDelete.Enabled = dtpFrom.Enabled = dtpTo.Enabled = !downloading;
            btAbort.Enabled = downloading;
            // Not every device reports progress; until one does, the bar only shows it is busy.
            pbDownload.Style = downloading ? ProgressBarStyle.Marquee : ProgressBarStyle.Blocks;
            pbDownload.Value = 0;
        }

        private void btAbort_Click(object sender, EventArgs e)
        {
            _AbortRequest.Set();
        }

        private void btDelete_Click(object sender, EventArgs e)
        {
            if (MessageBox.Show(LanguageData.GetText("Sentences.DeleteLogData"),
                                LanguageData.GetText("Common.Delete"),
                                MessageBoxButtons.OKCancel,
                                MessageBoxIcon.Question) == DialogResult.OK)
            {
                this.StartDeviceCall(() => _Dev.DeleteLogData(), null);
            }
        }
    }
}
