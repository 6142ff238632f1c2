/*
 * Runs a three-step recovery (Scan, LoadFirmwareFile, StartUpdate), one button per step, and calls
 * ShowViewModel after each click so the result shows at once rather than at the next tick. The
 * view model decides which buttons are enabled through LoadFileEnabled and StartUpdateEnabled, so
 * it enforces the step order; both buttons start disabled in the designer. ShowViewModel is the
 * only reader of the view model and is called from the 250 ms timer and from the click handlers.
 */
using System;
using System.Drawing;
using System.Windows.Forms;
using RMSCONFIG.Model;
using RMSCONFIG.Tools;

namespace RMSCONFIG.View
{
    /// <summary>
    /// Recovers a radio device stuck in its boot loader through FirmwareRecover: Scan, load the
    /// firmware file, start the update. The view model has no change events, so a timer shows its
    /// messages and the firmware requests received; closing stops the radio.
    /// </summary>
    public class FirmwareUpdateRecoverDialog : Form
    {
        private System.ComponentModel.IContainer components;
        private TableLayoutPanel tableLayoutPanel1;
        private Button btScan;
        private Label lblScan;
        private Button btLoadFile;
        private Label lblFile;
        private Button btStartUpdate;
        private Label lblStatus;
        private ListView lvRequests;
        private ColumnHeader chTimestamp;
        private ColumnHeader chFirmware;
        private ColumnHeader chPart;
        private ColumnHeader chRSSI;
        private Timer tmrView;
        /// <summary>
        /// Created in the constructor and stopped in FormClosed; every button handler and the timer
        /// go through it.
        /// </summary>
        private FirmwareRecover _Recover;

        //------------------------------------------------------------------------
        public FirmwareUpdateRecoverDialog(Controller.Devices.RfDeviceController controller)
        {
            InitializeComponent();
            // Stops the program's radio controller until the next pairing search.
            _Recover = new FirmwareRecover(controller);
        }

        //------------------------------------------------------------------------
        private void FirmwareUpdateRecoverDialog_Load(object sender, EventArgs e)
        {
            Localize();
            ShowViewModel();
            // ShowViewModel runs once before the timer starts, so the labels are filled without
            // waiting 250 ms for the first tick.
            tmrView.Start();
        }

        //------------------------------------------------------------------------
        private void FirmwareUpdateRecoverDialog_FormClosed(object sender, FormClosedEventArgs e)
        {
            // The timer is stopped before the recovery, so no tick reads the view model after
            // Stop.
            tmrView.Stop();
            _Recover.Stop();
        }

        //------------------------------------------------------------------------
        private void tmrView_Tick(object sender, EventArgs e)
        {
            ShowViewModel();
        }

        //------------------------------------------------------------------------
        private void ShowViewModel()
        {
            FirmwareRecoverViewModel vm = _Recover.ViewModel;
            lblScan.Text = vm.ScanMessage;
            lblFile.Text = vm.FileMessage;
            lblStatus.Text = vm.StatusMessage;
            btLoadFile.Enabled = vm.LoadFileEnabled;
            btStartUpdate.Enabled = vm.StartUpdateEnabled;

            FwUpdateReportItem item;
            // RxData is drained with TryDequeue, so each received request is appended once; a tick
            // with nothing queued adds no rows, and nothing here clears the list.
            while (vm.RxData.TryDequeue(out item))
            {
                // EnsureVisible scrolls to the newest row; the timestamp format keeps
                // milliseconds, e.g. 14:03:07.250.
                lvRequests.Items.Add(new ListViewItem(new[]
                {
                    item.Timestamp.ToString("HH:mm:ss.fff"),
                    LanguageData.GetFirmwareName(item.FirmwareID),
                    item.PartNr.ToString(),
                    item.RSSI.ToString(),
                })).EnsureVisible();
            }
        }

        //------------------------------------------------------------------------
        private void btScan_Click(object sender, EventArgs e)
        {
            _Recover.Scan();
            ShowViewModel();
        }

        //------------------------------------------------------------------------
        private void btLoadFile_Click(object sender, EventArgs e)
        {
            OpenFileDialog ofd = new OpenFileDialog();
            ofd.Multiselect = false;
            // The file is loaded only when the user confirms; cancelling the file dialog still
            // refreshes the view.
            if (ofd.ShowDialog(this) == DialogResult.OK)
                _Recover.LoadFirmwareFile(ofd.FileName);
            ShowViewModel();
        }

        //------------------------------------------------------------------------
        private void btStartUpdate_Click(object sender, EventArgs e)
        {
            _Recover.StartUpdate();
            ShowViewModel();
        }

        //------------------------------------------------------------------------
        private void Localize()
        {
            LanguageData.Localize(this);
            // ColumnHeader is not a Control and the headers have no Tag, so they get their texts
            // by key here.
            chTimestamp.Text = LanguageData.GetText("Common.Timestamp");
            chFirmware.Text = LanguageData.GetText("Common.Firmware");
            chPart.Text = LanguageData.GetText("Common.Part");
            chRSSI.Text = LanguageData.GetText("Common.RSSI");
        }

        //------------------------------------------------------------------------
        protected override void Dispose(bool disposing)
        {
            // components owns tmrView, because the timer was constructed with it, so disposing
            // components also disposes the timer.
            if (disposing && components != null)
            {
                components.Dispose();
            }
            base.Dispose(disposing);
        }

        //------------------------------------------------------------------------
        private void InitializeComponent()
        {
            components = new System.ComponentModel.Container();
            tableLayoutPanel1 = new TableLayoutPanel();
            btScan = new Button();
            lblScan = new Label();
            btLoadFile = new Button();
            lblFile = new Label();
            btStartUpdate = new Button();
            lblStatus = new Label();
            lvRequests = new ListView();
            chTimestamp = new ColumnHeader();
            chFirmware = new ColumnHeader();
            chPart = new ColumnHeader();
            chRSSI = new ColumnHeader();
            tmrView = new Timer(components);
            tableLayoutPanel1.SuspendLayout();
            SuspendLayout();
            // 
            // tableLayoutPanel1
            // 
            tableLayoutPanel1.ColumnCount = 2;
            tableLayoutPanel1.ColumnStyles.Add(new ColumnStyle());
            tableLayoutPanel1.ColumnStyles.Add(new ColumnStyle(SizeType.Percent, 100F));
            tableLayoutPanel1.Controls.Add(btScan, 0, 0);
            tableLayoutPanel1.Controls.Add(lblScan, 1, 0);
            tableLayoutPanel1.Controls.Add(btLoadFile, 0, 1);
            tableLayoutPanel1.Controls.Add(lblFile, 1, 1);
            tableLayoutPanel1.Controls.Add(btStartUpdate, 0, 2);
            tableLayoutPanel1.Controls.Add(lblStatus, 1, 2);
            tableLayoutPanel1.Controls.Add(lvRequests, 0, 3);
            tableLayoutPanel1.Dock = DockStyle.Fill;
            tableLayoutPanel1.Location = new Point(0, 0);
            tableLayoutPanel1.Name = "tableLayoutPanel1";
            tableLayoutPanel1.Padding = new Padding(6);
            tableLayoutPanel1.RowCount = 4;
            tableLayoutPanel1.RowStyles.Add(new RowStyle());
            tableLayoutPanel1.RowStyles.Add(new RowStyle());
            tableLayoutPanel1.RowStyles.Add(new RowStyle());
            tableLayoutPanel1.RowStyles.Add(new RowStyle(SizeType.Percent, 100F));
            tableLayoutPanel1.Size = new Size(520, 400);
            tableLayoutPanel1.TabIndex = 0;
            // 
            // btScan
            // 
            btScan.Location = new Point(9, 9);
            btScan.Name = "btScan";
            btScan.Size = new Size(120, 27);
            btScan.TabIndex = 0;
            btScan.Tag = "Common.Scan";
            btScan.Text = "xScan";
            btScan.UseVisualStyleBackColor = true;
            btScan.Click += new EventHandler(btScan_Click);
            // 
            // lblScan
            // 
            lblScan.Dock = DockStyle.Fill;
            lblScan.Location = new Point(135, 6);
            lblScan.Name = "lblScan";
            lblScan.Size = new Size(376, 33);
            lblScan.TabIndex = 1;
            lblScan.TextAlign = ContentAlignment.MiddleLeft;
            // 
            // btLoadFile
            // 
            btLoadFile.Enabled = false;
            btLoadFile.Location = new Point(9, 42);
            btLoadFile.Name = "btLoadFile";
            btLoadFile.Size = new Size(120, 27);
            btLoadFile.TabIndex = 2;
            btLoadFile.Tag = "Common.LoadFile";
            btLoadFile.Text = "xLoadFile";
            btLoadFile.UseVisualStyleBackColor = true;
            btLoadFile.Click += new EventHandler(btLoadFile_Click);
            // 
            // lblFile
            // 
            lblFile.Dock = DockStyle.Fill;
            lblFile.Location = new Point(135, 39);
            lblFile.Name = "lblFile";
            lblFile.Size = new Size(376, 33);
            lblFile.TabIndex = 3;
            lblFile.TextAlign = ContentAlignment.MiddleLeft;
            // 
            // btStartUpdate
            // 
            btStartUpdate.Enabled = false;
            btStartUpdate.Location = new Point(9, 75);
            btStartUpdate.Name = "btStartUpdate";
            btStartUpdate.Size = new Size(120, 27);
            btStartUpdate.TabIndex = 4;
            btStartUpdate.Tag = "Common.StartUpdate";
            btStartUpdate.Text = "xStartUpdate";
            btStartUpdate.UseVisualStyleBackColor = true;
            btStartUpdate.Click += new EventHandler(btStartUpdate_Click);
            // 
            // lblStatus
            // 
            lblStatus.Dock = DockStyle.Fill;
            lblStatus.Location = new Point(135, 72);
            lblStatus.Name = "lblStatus";
            lblStatus.Size = new Size(376, 33);
            lblStatus.TabIndex = 5;
            lblStatus.TextAlign = ContentAlignment.MiddleLeft;
            // 
            // lvRequests
            // 
            lvRequests.Columns.AddRange(new ColumnHeader[] { chTimestamp, chFirmware, chPart, chRSSI });
            tableLayoutPanel1.SetColumnSpan(lvRequests, 2);
            lvRequests.Dock = DockStyle.Fill;
            lvRequests.FullRowSelect = true;
            lvRequests.HideSelection = false;
            lvRequests.Location = new Point(9, 108);
            lvRequests.Name = "lvRequests";
            lvRequests.Size = new Size(502, 283);
            lvRequests.TabIndex = 6;
            lvRequests.UseCompatibleStateImageBehavior = false;
            lvRequests.View = System.Windows.Forms.View.Details;
            // 
            // chTimestamp
            // 
            chTimestamp.Width = 120;
            // 
            // chFirmware
            // 
            chFirmware.Width = 200;
            // 
            // chPart
            // 
            chPart.Width = 70;
            // 
            // chRSSI
            // 
            chRSSI.Width = 70;
            // 
            // tmrView
            // 
            tmrView.Interval = 250;
            tmrView.Tick += new EventHandler(tmrView_Tick);
            // 
            // FirmwareUpdateRecoverDialog
            // 
            AutoScaleDimensions = new SizeF(7F, 15F);
            AutoScaleMode = AutoScaleMode.Font;
            ClientSize = new Size(520, 400);
            Controls.Add(tableLayoutPanel1);
            Font = new Font("Segoe UI", 9F);
            MinimumSize = new Size(400, 300);
            Name = "FirmwareUpdateRecoverDialog";
            StartPosition = FormStartPosition.CenterParent;
            Tag = "Common.FWUpdateRecover";
            Text = "FirmwareUpdateRecoverDialog";
            FormClosed += new FormClosedEventHandler(FirmwareUpdateRecoverDialog_FormClosed);
            Load += new EventHandler(FirmwareUpdateRecoverDialog_Load);
            tableLayoutPanel1.ResumeLayout(false);
            ResumeLayout(false);
        }
    }
}
