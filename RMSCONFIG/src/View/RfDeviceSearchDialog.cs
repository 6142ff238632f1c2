/*
 * Shows a localized request and a marquee progress bar while a pairing search runs elsewhere; the
 * dialog does no pairing itself. SetPairTextTag replaces the request text, and the Cancel button,
 * which Escape also triggers through CancelButton, ends it with DialogResult.Cancel.
 */
using System;
using System.Drawing;
using System.Windows.Forms;
using RMSCONFIG.Model;

namespace RMSCONFIG.View
{
    /// <summary>
    /// Asks the user to press the pair button of the radio device while pairing runs. The caller
    /// closes it when a device has paired; Cancel closes it without one.
    /// </summary>
    public class RfDeviceSearchDialog : Form
    {
        private System.ComponentModel.IContainer components;
        private TableLayoutPanel tableLayoutPanel1;
        private Label lblPairText;
        private ProgressBar pbWait;
        private Button btCancel;

        //------------------------------------------------------------------------
        public RfDeviceSearchDialog()
        {
            InitializeComponent();
        }

        //------------------------------------------------------------------------
        /// <summary>
        /// Text tag of the request shown to the user, e.g. "Sentences.PairButtonOnly".
        /// </summary>
        public void SetPairTextTag(string tag)
        {
            // Tag replaces the designer default "Sentences.PairButton", so the label carries the
            // chosen key as well as its text.
            lblPairText.Tag = tag;
            lblPairText.Text = LanguageData.GetText(tag);
        }

        //------------------------------------------------------------------------
        private void RfDeviceSearchDialog_Load(object sender, EventArgs e)
        {
            Localize();
        }

        //------------------------------------------------------------------------
        private void btCancel_Click(object sender, EventArgs e)
        {
            // Setting DialogResult before Close lets a ShowDialog caller tell a cancel apart from
            // its own close after pairing.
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
            // InitializeComponent never assigns components here, so it stays null and only
            // base.Dispose runs.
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
            lblPairText = new Label();
            pbWait = new ProgressBar();
            btCancel = new Button();
            tableLayoutPanel1.SuspendLayout();
            SuspendLayout();
            // 
            // tableLayoutPanel1
            // 
            tableLayoutPanel1.ColumnCount = 1;
            tableLayoutPanel1.ColumnStyles.Add(new ColumnStyle(SizeType.Percent, 100F));
            tableLayoutPanel1.Controls.Add(lblPairText, 0, 0);
            tableLayoutPanel1.Controls.Add(pbWait, 0, 1);
            tableLayoutPanel1.Controls.Add(btCancel, 0, 2);
            tableLayoutPanel1.Dock = DockStyle.Fill;
            tableLayoutPanel1.Location = new Point(0, 0);
            tableLayoutPanel1.Name = "tableLayoutPanel1";
            tableLayoutPanel1.Padding = new Padding(6);
            tableLayoutPanel1.RowCount = 3;
            tableLayoutPanel1.RowStyles.Add(new RowStyle(SizeType.Percent, 100F));
            tableLayoutPanel1.RowStyles.Add(new RowStyle());
            tableLayoutPanel1.RowStyles.Add(new RowStyle());
            tableLayoutPanel1.Size = new Size(320, 130);
            tableLayoutPanel1.TabIndex = 0;
            // 
            // lblPairText
            // 
            lblPairText.Dock = DockStyle.Fill;
            lblPairText.Location = new Point(9, 6);
            lblPairText.Name = "lblPairText";
            lblPairText.Size = new Size(302, 52);
            lblPairText.TabIndex = 0;
            lblPairText.Tag = "Sentences.PairButton";
            lblPairText.Text = "lblPairText";
            lblPairText.TextAlign = ContentAlignment.MiddleLeft;
            // 
            // pbWait
            // 
            pbWait.Anchor = AnchorStyles.Left | AnchorStyles.Right;
            pbWait.Location = new Point(9, 61);
            pbWait.MarqueeAnimationSpeed = 30;
            pbWait.Name = "pbWait";
            pbWait.Size = new Size(302, 20);
            pbWait.Style = ProgressBarStyle.Marquee;
            pbWait.TabIndex = 1;
            // 
            // btCancel
            // 
            btCancel.Anchor = AnchorStyles.None;
            btCancel.Location = new Point(116, 90);
            btCancel.Name = "btCancel";
            btCancel.Size = new Size(87, 27);
            btCancel.TabIndex = 2;
            btCancel.Tag = "Common.Cancel";
            btCancel.Text = "xCancel";
            btCancel.UseVisualStyleBackColor = true;
            btCancel.Click += new EventHandler(btCancel_Click);
            // 
            // RfDeviceSearchDialog
            // 
            AutoScaleDimensions = new SizeF(7F, 15F);
            AutoScaleMode = AutoScaleMode.Font;
            CancelButton = btCancel;
            ClientSize = new Size(320, 130);
            Controls.Add(tableLayoutPanel1);
            Font = new Font("Segoe UI", 9F);
            FormBorderStyle = FormBorderStyle.FixedToolWindow;
            Name = "RfDeviceSearchDialog";
            StartPosition = FormStartPosition.CenterParent;
            Tag = "Common.PairDevice";
            Text = "RfDeviceSearchDialog";
            Load += new EventHandler(RfDeviceSearchDialog_Load);
            tableLayoutPanel1.ResumeLayout(false);
            ResumeLayout(false);
        }
    }
}
