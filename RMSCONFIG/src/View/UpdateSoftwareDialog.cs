/*
 * Shows the installed and the offered version and opens the release notes or download link from
 * the given update data. Load localizes the form and then fills the two version labels; the links
 * and the Close button need nothing else.
 */
using System;
using System.Drawing;
using System.Reflection;
using System.Windows.Forms;
using RMSCONFIG;
using RMSCONFIG.Model;

namespace RMSCONFIG.View
{
    /// <summary>
    /// Tells about a newer version on the update server: installed and offered version, and links
    /// to its release notes and download, opened in the system's browser.
    /// </summary>
    public class UpdateSoftwareDialog : Form
    {
        private System.ComponentModel.IContainer components;
        private TableLayoutPanel tableLayoutPanel1;
        private Label lblInfo;
        private Label lblCurrentCaption;
        private Label lblCurrent;
        private Label lblOnlineCaption;
        private Label lblOnline;
        private LinkLabel llReleaseNotes;
        private LinkLabel llDownload;
        private Button btClose;

        /// <summary>
        /// Update data given by the caller; its OnlineVersion, ReleaseNotesURL and DownloadURL are
        /// read, and nothing in it is changed.
        /// </summary>
        private readonly UpdateInformation _Update;

        //------------------------------------------------------------------------
        public UpdateSoftwareDialog(UpdateInformation update)
        {
            // Stored before InitializeComponent and read only when the form loads or a link is
            // clicked.
            _Update = update;
            InitializeComponent();
        }

        //------------------------------------------------------------------------
        private void UpdateSoftwareDialog_Load(object sender, EventArgs e)
        {
            // Localize runs first, then ShowUpdateInfo sets the version labels, which carry no
            // text key in their Tag.
            Localize();
            ShowUpdateInfo();
        }

        //------------------------------------------------------------------------
        private void ShowUpdateInfo()
        {
            // The installed version is that of the assembly containing this dialog, shown with all
            // four parts, for example 1.2.0.0.
            lblCurrent.Text = Assembly.GetExecutingAssembly().GetName().Version.ToString();
            lblOnline.Text = _Update.OnlineVersion.ToString();
        }

        //------------------------------------------------------------------------
        private void llReleaseNotes_LinkClicked(object sender, LinkLabelLinkClickedEventArgs e)
        {
            // Each click starts a new process for the URL while the dialog stays open.
            System.Diagnostics.Process.Start(_Update.ReleaseNotesURL);
        }

        //------------------------------------------------------------------------
        private void llDownload_LinkClicked(object sender, LinkLabelLinkClickedEventArgs e)
        {
            System.Diagnostics.Process.Start(_Update.DownloadURL);
        }

        //------------------------------------------------------------------------
        private void btClose_Click(object sender, EventArgs e)
        {
            // Always closes with Cancel. AcceptButton and CancelButton both point to this button,
            // so Enter and Escape close the dialog the same way.
            DialogResult = DialogResult.Cancel;
            Close();
        }

        //------------------------------------------------------------------------
        private void Localize()
        {
            LanguageData.Localize(this);
        }

        //------------------------------------------------------------------------
        protected override void Dispose(bool disposing)
        {
            if (disposing && components != null)
            {
                components.Dispose();
            }
            base.Dispose(disposing);
        }

        //------------------------------------------------------------------------
        private void InitializeComponent()
        {
            tableLayoutPanel1 = new TableLayoutPanel();
            lblInfo = new Label();
            lblCurrentCaption = new Label();
            lblCurrent = new Label();
            lblOnlineCaption = new Label();
            lblOnline = new Label();
            llReleaseNotes = new LinkLabel();
            llDownload = new LinkLabel();
            btClose = new Button();
            tableLayoutPanel1.SuspendLayout();
            SuspendLayout();
            // 
            // tableLayoutPanel1
            // 
            tableLayoutPanel1.ColumnCount = 2;
            tableLayoutPanel1.ColumnStyles.Add(new ColumnStyle(SizeType.Percent, 50F));
            tableLayoutPanel1.ColumnStyles.Add(new ColumnStyle(SizeType.Percent, 50F));
            tableLayoutPanel1.Controls.Add(lblInfo, 0, 0);
            tableLayoutPanel1.Controls.Add(lblCurrentCaption, 0, 1);
            tableLayoutPanel1.Controls.Add(lblCurrent, 1, 1);
            tableLayoutPanel1.Controls.Add(lblOnlineCaption, 0, 2);
            tableLayoutPanel1.Controls.Add(lblOnline, 1, 2);
            tableLayoutPanel1.Controls.Add(llReleaseNotes, 0, 3);
            tableLayoutPanel1.Controls.Add(llDownload, 0, 4);
            tableLayoutPanel1.Controls.Add(btClose, 0, 5);
            tableLayoutPanel1.Dock = DockStyle.Fill;
            tableLayoutPanel1.Location = new Point(0, 0);
            tableLayoutPanel1.Name = "tableLayoutPanel1";
            tableLayoutPanel1.Padding = new Padding(6);
            tableLayoutPanel1.RowCount = 6;
            tableLayoutPanel1.RowStyles.Add(new RowStyle());
            tableLayoutPanel1.RowStyles.Add(new RowStyle());
            tableLayoutPanel1.RowStyles.Add(new RowStyle());
            tableLayoutPanel1.RowStyles.Add(new RowStyle());
            tableLayoutPanel1.RowStyles.Add(new RowStyle());
            tableLayoutPanel1.RowStyles.Add(new RowStyle(SizeType.Percent, 100F));
            tableLayoutPanel1.Size = new Size(334, 211);
            tableLayoutPanel1.TabIndex = 0;
            // 
            // lblInfo
            // 
            lblInfo.Anchor = AnchorStyles.Left | AnchorStyles.Right;
            lblInfo.AutoSize = true;
            tableLayoutPanel1.SetColumnSpan(lblInfo, 2);
            lblInfo.Location = new Point(9, 6);
            lblInfo.MaximumSize = new Size(316, 0);
            lblInfo.MinimumSize = new Size(0, 36);
            lblInfo.Name = "lblInfo";
            lblInfo.Size = new Size(316, 36);
            lblInfo.TabIndex = 0;
            lblInfo.Tag = "Sentences.NewVersionAvailable";
            lblInfo.Text = "lblInfo";
            lblInfo.TextAlign = ContentAlignment.MiddleLeft;
            // 
            // lblCurrentCaption
            // 
            lblCurrentCaption.Anchor = AnchorStyles.Left | AnchorStyles.Right;
            lblCurrentCaption.AutoSize = true;
            lblCurrentCaption.Location = new Point(9, 42);
            lblCurrentCaption.MinimumSize = new Size(0, 22);
            lblCurrentCaption.Name = "lblCurrentCaption";
            lblCurrentCaption.Size = new Size(155, 22);
            lblCurrentCaption.TabIndex = 1;
            lblCurrentCaption.Tag = "Common.InstalledVersion";
            lblCurrentCaption.Text = "lblCurrentCaption";
            lblCurrentCaption.TextAlign = ContentAlignment.MiddleLeft;
            // 
            // lblCurrent
            // 
            lblCurrent.Anchor = AnchorStyles.Left | AnchorStyles.Right;
            lblCurrent.AutoSize = true;
            lblCurrent.Location = new Point(170, 42);
            lblCurrent.MinimumSize = new Size(0, 22);
            lblCurrent.Name = "lblCurrent";
            lblCurrent.Size = new Size(155, 22);
            lblCurrent.TabIndex = 2;
            lblCurrent.Text = "0.0.0.0";
            lblCurrent.TextAlign = ContentAlignment.MiddleLeft;
            // 
            // lblOnlineCaption
            // 
            lblOnlineCaption.Anchor = AnchorStyles.Left | AnchorStyles.Right;
            lblOnlineCaption.AutoSize = true;
            lblOnlineCaption.Location = new Point(9, 64);
            lblOnlineCaption.MinimumSize = new Size(0, 22);
            lblOnlineCaption.Name = "lblOnlineCaption";
            lblOnlineCaption.Size = new Size(155, 22);
            lblOnlineCaption.TabIndex = 3;
            lblOnlineCaption.Tag = "Common.AvailableVersion";
            lblOnlineCaption.Text = "lblOnlineCaption";
            lblOnlineCaption.TextAlign = ContentAlignment.MiddleLeft;
            // 
            // lblOnline
            // 
            lblOnline.Anchor = AnchorStyles.Left | AnchorStyles.Right;
            lblOnline.AutoSize = true;
            lblOnline.Font = new Font("Segoe UI", 9F, FontStyle.Bold);
            lblOnline.Location = new Point(170, 64);
            lblOnline.MinimumSize = new Size(0, 22);
            lblOnline.Name = "lblOnline";
            lblOnline.Size = new Size(155, 22);
            lblOnline.TabIndex = 4;
            lblOnline.Text = "0.0.0.0";
            lblOnline.TextAlign = ContentAlignment.MiddleLeft;
            // 
            // llReleaseNotes
            // 
            llReleaseNotes.Anchor = AnchorStyles.Left | AnchorStyles.Right;
            llReleaseNotes.AutoSize = true;
            tableLayoutPanel1.SetColumnSpan(llReleaseNotes, 2);
            llReleaseNotes.Location = new Point(9, 92);
            llReleaseNotes.Margin = new Padding(3, 6, 3, 3);
            llReleaseNotes.MinimumSize = new Size(0, 22);
            llReleaseNotes.Name = "llReleaseNotes";
            llReleaseNotes.Size = new Size(316, 22);
            llReleaseNotes.TabIndex = 5;
            llReleaseNotes.TabStop = true;
            llReleaseNotes.Tag = "Common.ReleaseNotes";
            llReleaseNotes.Text = "llReleaseNotes";
            llReleaseNotes.TextAlign = ContentAlignment.MiddleLeft;
            llReleaseNotes.LinkClicked += new LinkLabelLinkClickedEventHandler(llReleaseNotes_LinkClicked);
            // 
            // llDownload
            // 
            llDownload.Anchor = AnchorStyles.Left | AnchorStyles.Right;
            llDownload.AutoSize = true;
            tableLayoutPanel1.SetColumnSpan(llDownload, 2);
            llDownload.Location = new Point(9, 117);
            llDownload.MinimumSize = new Size(0, 22);
            llDownload.Name = "llDownload";
            llDownload.Size = new Size(316, 22);
            llDownload.TabIndex = 6;
            llDownload.TabStop = true;
            llDownload.Tag = "Common.Download";
            llDownload.Text = "llDownload";
            llDownload.TextAlign = ContentAlignment.MiddleLeft;
            llDownload.LinkClicked += new LinkLabelLinkClickedEventHandler(llDownload_LinkClicked);
            // 
            // btClose
            // 
            btClose.Anchor = AnchorStyles.None;
            tableLayoutPanel1.SetColumnSpan(btClose, 2);
            btClose.Location = new Point(123, 159);
            btClose.Name = "btClose";
            btClose.Size = new Size(87, 27);
            btClose.TabIndex = 7;
            btClose.Tag = "Common.Close";
            btClose.Text = "xClose";
            btClose.UseVisualStyleBackColor = true;
            btClose.Click += new EventHandler(btClose_Click);
            // 
            // UpdateSoftwareDialog
            // 
            AcceptButton = btClose;
            AutoScaleDimensions = new SizeF(7F, 15F);
            AutoScaleMode = AutoScaleMode.Font;
            CancelButton = btClose;
            ClientSize = new Size(334, 211);
            Controls.Add(tableLayoutPanel1);
            Font = new Font("Segoe UI", 9F);
            FormBorderStyle = FormBorderStyle.FixedDialog;
            MaximizeBox = false;
            MinimizeBox = false;
            Name = "UpdateSoftwareDialog";
            StartPosition = FormStartPosition.CenterParent;
            Tag = "Common.SoftwareUpdate";
            Text = "UpdateSoftwareDialog";
            Load += new EventHandler(UpdateSoftwareDialog_Load);
            tableLayoutPanel1.ResumeLayout(false);
            tableLayoutPanel1.PerformLayout();
            ResumeLayout(false);
        }
    }
}
