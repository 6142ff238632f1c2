using System;
using System.Drawing;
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
    public class DeviceControlLogData : UserControl
    {
        #region Fields
        private TableLayoutPanel tlpMain;
        private FlowLayoutPanel flpRange;
        private Label lblFrom;
        private DateTimePicker dtpFrom;
        private Label lblTo;
        private DateTimePicker dtpTo;
        private FlowLayoutPanel flpButtons;
        private Button btDownload;
        private Button btAbort;
        private Button btDelete;
        private ProgressBar pbDownload;
        private BaseDevice _Dev;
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
            LanguageData.LanguageChanged += (ss, ee) => LanguageData.Localize(this);
            LanguageData.Localize(this);
            dtpFrom.CustomFormat = dtpTo.CustomFormat = CultureInfo.CurrentCulture.DateTimeFormat.ShortDatePattern + " " + CultureInfo.CurrentCulture.DateTimeFormat.ShortTimePattern;
            // The device ends the range at its current time, so the default range runs until now.
            dtpFrom.Value = DateTime.Today.AddDays(-1);
            dtpTo.Value = DateTime.Today.AddDays(1);
        }

        private void btDownload_Click(object sender, EventArgs e)
        {
            DateTime from = dtpFrom.Value;
            DateTime to = dtpTo.Value;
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
                        t.pbDownload.Maximum = max;
                        t.pbDownload.Value = count;
                    });
                });
            });
            ts.ContinueWith((rt) =>
            {
                this.BeginInvokeIfRequired((t) =>
                {
                    t.EndDownload(rt.IsFaulted ? ActionResult.Failed() : rt.Result, data, abort.IsSet);
                });
            });
            ts.Start();
        }

        private void EndDownload(ActionResult result, LogData data, bool aborted)
        {
            SetDownloading(false);
            if (aborted)
                return;
            if (!result)
            {
                ControlExtensions.ShowDeviceError(result);
                return;
            }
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

        private void InitializeComponent()
        {
            tlpMain = new TableLayoutPanel();
            flpRange = new FlowLayoutPanel();
            lblFrom = new Label();
            dtpFrom = new DateTimePicker();
            lblTo = new Label();
            dtpTo = new DateTimePicker();
            flpButtons = new FlowLayoutPanel();
            btDownload = new Button();
            btAbort = new Button();
            btDelete = new Button();
            pbDownload = new ProgressBar();
            tlpMain.SuspendLayout();
            flpRange.SuspendLayout();
            flpButtons.SuspendLayout();
            SuspendLayout();
            // 
            // tlpMain
            // 
            tlpMain.ColumnCount = 1;
            tlpMain.ColumnStyles.Add(new ColumnStyle(SizeType.Percent, 100F));
            tlpMain.Controls.Add(flpRange, 0, 0);
            tlpMain.Controls.Add(flpButtons, 0, 1);
            tlpMain.Controls.Add(pbDownload, 0, 2);
            tlpMain.Dock = DockStyle.Fill;
            tlpMain.Name = "tlpMain";
            tlpMain.RowCount = 4;
            tlpMain.RowStyles.Add(new RowStyle());
            tlpMain.RowStyles.Add(new RowStyle());
            tlpMain.RowStyles.Add(new RowStyle());
            tlpMain.RowStyles.Add(new RowStyle(SizeType.Percent, 100F));
            // 
            // flpRange
            // 
            flpRange.AutoSize = true;
            flpRange.Controls.AddRange(new Control[] { lblFrom, dtpFrom, lblTo, dtpTo });
            flpRange.Dock = DockStyle.Fill;
            flpRange.Name = "flpRange";
            // 
            // lblFrom
            // 
            lblFrom.AutoSize = true;
            lblFrom.Margin = new Padding(3, 8, 3, 0);
            lblFrom.Name = "lblFrom";
            lblFrom.Tag = "Common.From";
            lblFrom.Text = "xFrom";
            // 
            // dtpFrom
            // 
            dtpFrom.Format = DateTimePickerFormat.Custom;
            dtpFrom.Margin = new Padding(3, 5, 12, 3);
            dtpFrom.Name = "dtpFrom";
            dtpFrom.Size = new Size(170, 23);
            // 
            // lblTo
            // 
            lblTo.AutoSize = true;
            lblTo.Margin = new Padding(3, 8, 3, 0);
            lblTo.Name = "lblTo";
            lblTo.Tag = "Common.To";
            lblTo.Text = "xTo";
            // 
            // dtpTo
            // 
            dtpTo.Format = DateTimePickerFormat.Custom;
            dtpTo.Margin = new Padding(3, 5, 3, 3);
            dtpTo.Name = "dtpTo";
            dtpTo.Size = new Size(170, 23);
            // 
            // flpButtons
            // 
            flpButtons.AutoSize = true;
            flpButtons.Controls.AddRange(new Control[] { btDownload, btAbort, btDelete });
            flpButtons.Dock = DockStyle.Fill;
            flpButtons.Name = "flpButtons";
            // 
            // btDownload
            // 
            btDownload.AutoSize = true;
            btDownload.Name = "btDownload";
            btDownload.Size = new Size(100, 27);
            btDownload.Tag = "Common.Download";
            btDownload.Text = "xDownload";
            btDownload.UseVisualStyleBackColor = true;
            btDownload.Click += new EventHandler(btDownload_Click);
            // 
            // btAbort
            // 
            btAbort.AutoSize = true;
            btAbort.Enabled = false;
            btAbort.Name = "btAbort";
            btAbort.Size = new Size(100, 27);
            btAbort.Tag = "Common.Abort";
            btAbort.Text = "xAbort";
            btAbort.UseVisualStyleBackColor = true;
            btAbort.Click += new EventHandler(btAbort_Click);
            // 
            // btDelete
            // 
            btDelete.AutoSize = true;
            btDelete.Name = "btDelete";
            btDelete.Size = new Size(100, 27);
            btDelete.Tag = "Common.DeleteLogData";
            btDelete.Text = "xDeleteLogData";
            btDelete.UseVisualStyleBackColor = true;
            btDelete.Click += new EventHandler(btDelete_Click);
            // 
            // pbDownload
            // 
            pbDownload.Dock = DockStyle.Fill;
            pbDownload.Name = "pbDownload";
            pbDownload.Size = new Size(780, 20);
            // 
            // DeviceControlLogData
            // 
            Controls.Add(tlpMain);
            Font = new Font("Segoe UI", 9F);
            Name = "DeviceControlLogData";
            Size = new Size(786, 568);
            Load += new EventHandler(DeviceControlLogData_Load);
            flpButtons.ResumeLayout(false);
            flpButtons.PerformLayout();
            flpRange.ResumeLayout(false);
            flpRange.PerformLayout();
            tlpMain.ResumeLayout(false);
            tlpMain.PerformLayout();
            ResumeLayout(false);
        }
    }
}
