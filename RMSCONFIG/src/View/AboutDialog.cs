/*
 * Modal about box. On Load it localizes its captions through LanguageData and fills version and
 * maker from the metadata of the assembly that contains it. btOK is both AcceptButton and
 * CancelButton, so Enter and Escape both run btOK_Click and end the dialog with DialogResult.OK.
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
    /// Shows name, version and maker of the program, the latter two read from the assembly.
    /// </summary>
    public class AboutDialog : Form
    {
        private System.ComponentModel.IContainer components;
        private TableLayoutPanel tableLayoutPanel1;
        private Label lblAppName;
        private Label lblVersionCaption;
        private Label lblVersion;
        private Label lblMakerCaption;
        private Label lblMaker;
        private Button btOK;

        //------------------------------------------------------------------------
        public AboutDialog()
        {
            InitializeComponent();
        }

        //------------------------------------------------------------------------
        private void AboutDialog_Load(object sender, EventArgs e)
        {
            Localize();
            ShowAssemblyInfo();
        }

        //------------------------------------------------------------------------
        private void ShowAssemblyInfo()
        {
            // GetExecutingAssembly is the assembly holding this dialog. The version is its
            // assembly version, printed with all four parts, e.g. 1.2.0.0.
            Assembly assembly = Assembly.GetExecutingAssembly();
            lblVersion.Text = assembly.GetName().Version.ToString();
            AssemblyCompanyAttribute company = assembly.GetCustomAttribute<AssemblyCompanyAttribute>();
            // Without an AssemblyCompany attribute the maker shows blank, replacing the designer's
            // "-".
            lblMaker.Text = company != null ? company.Company : string.Empty;
        }

        //------------------------------------------------------------------------
        private void btOK_Click(object sender, EventArgs e)
        {
            // A modal form is ended by setting DialogResult; Close also ends it when the dialog is
            // shown modeless.
            DialogResult = DialogResult.OK;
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
            components = new System.ComponentModel.Container();
            tableLayoutPanel1 = new TableLayoutPanel();
            lblAppName = new Label();
            lblVersionCaption = new Label();
            lblVersion = new Label();
            lblMakerCaption = new Label();
            lblMaker = new Label();
            btOK = new Button();
            tableLayoutPanel1.SuspendLayout();
            SuspendLayout();
            // 
            // tableLayoutPanel1
            // 
            tableLayoutPanel1.ColumnCount = 2;
            tableLayoutPanel1.ColumnStyles.Add(new ColumnStyle(SizeType.Percent, 40F));
            tableLayoutPanel1.ColumnStyles.Add(new ColumnStyle(SizeType.Percent, 60F));
            tableLayoutPanel1.Controls.Add(lblAppName, 0, 0);
            tableLayoutPanel1.Controls.Add(lblVersionCaption, 0, 1);
            tableLayoutPanel1.Controls.Add(lblVersion, 1, 1);
            tableLayoutPanel1.Controls.Add(lblMakerCaption, 0, 2);
            tableLayoutPanel1.Controls.Add(lblMaker, 1, 2);
            tableLayoutPanel1.Controls.Add(btOK, 0, 3);
            tableLayoutPanel1.Dock = DockStyle.Fill;
            tableLayoutPanel1.Location = new Point(0, 0);
            tableLayoutPanel1.Name = "tableLayoutPanel1";
            tableLayoutPanel1.Padding = new Padding(6);
            tableLayoutPanel1.RowCount = 4;
            tableLayoutPanel1.RowStyles.Add(new RowStyle());
            tableLayoutPanel1.RowStyles.Add(new RowStyle());
            tableLayoutPanel1.RowStyles.Add(new RowStyle());
            tableLayoutPanel1.RowStyles.Add(new RowStyle(SizeType.Percent, 100F));
            tableLayoutPanel1.Size = new Size(284, 151);
            tableLayoutPanel1.TabIndex = 0;
            // 
            // lblAppName
            // 
            lblAppName.Anchor = AnchorStyles.Left | AnchorStyles.Right;
            lblAppName.AutoSize = true;
            tableLayoutPanel1.SetColumnSpan(lblAppName, 2);
            lblAppName.Font = new Font("Segoe UI", 12F, FontStyle.Bold);
            lblAppName.Location = new Point(9, 6);
            lblAppName.MinimumSize = new Size(0, 36);
            lblAppName.Name = "lblAppName";
            lblAppName.Size = new Size(266, 36);
            lblAppName.TabIndex = 0;
            lblAppName.Tag = "Common.AppName";
            lblAppName.Text = "lblAppName";
            lblAppName.TextAlign = ContentAlignment.MiddleLeft;
            // 
            // lblVersionCaption
            // 
            lblVersionCaption.Anchor = AnchorStyles.Left | AnchorStyles.Right;
            lblVersionCaption.AutoSize = true;
            lblVersionCaption.Location = new Point(9, 45);
            lblVersionCaption.MinimumSize = new Size(0, 22);
            lblVersionCaption.Name = "lblVersionCaption";
            lblVersionCaption.Size = new Size(100, 22);
            lblVersionCaption.TabIndex = 1;
            lblVersionCaption.Tag = "Common.Version";
            lblVersionCaption.Text = "lblVersionCaption";
            lblVersionCaption.TextAlign = ContentAlignment.MiddleLeft;
            // 
            // lblVersion
            // 
            lblVersion.Anchor = AnchorStyles.Left | AnchorStyles.Right;
            lblVersion.AutoSize = true;
            lblVersion.Location = new Point(115, 45);
            lblVersion.MinimumSize = new Size(0, 22);
            lblVersion.Name = "lblVersion";
            lblVersion.Size = new Size(160, 22);
            lblVersion.TabIndex = 2;
            lblVersion.Text = "0.0.0.0";
            lblVersion.TextAlign = ContentAlignment.MiddleLeft;
            // 
            // lblMakerCaption
            // 
            lblMakerCaption.Anchor = AnchorStyles.Left | AnchorStyles.Right;
            lblMakerCaption.AutoSize = true;
            lblMakerCaption.Location = new Point(9, 67);
            lblMakerCaption.MinimumSize = new Size(0, 22);
            lblMakerCaption.Name = "lblMakerCaption";
            lblMakerCaption.Size = new Size(100, 22);
            lblMakerCaption.TabIndex = 3;
            lblMakerCaption.Tag = "Common.Manufacturer";
            lblMakerCaption.Text = "lblMakerCaption";
            lblMakerCaption.TextAlign = ContentAlignment.MiddleLeft;
            // 
            // lblMaker
            // 
            lblMaker.Anchor = AnchorStyles.Left | AnchorStyles.Right;
            lblMaker.AutoSize = true;
            lblMaker.Location = new Point(115, 67);
            lblMaker.MinimumSize = new Size(0, 22);
            lblMaker.Name = "lblMaker";
            lblMaker.Size = new Size(160, 22);
            lblMaker.TabIndex = 4;
            lblMaker.Text = "-";
            lblMaker.TextAlign = ContentAlignment.MiddleLeft;
            // 
            // btOK
            // 
            btOK.Anchor = AnchorStyles.None;
            tableLayoutPanel1.SetColumnSpan(btOK, 2);
            btOK.Location = new Point(98, 105);
            btOK.Name = "btOK";
            btOK.Size = new Size(87, 27);
            btOK.TabIndex = 5;
            btOK.Tag = "Common.OK";
            btOK.Text = "xOK";
            btOK.UseVisualStyleBackColor = true;
            btOK.Click += new EventHandler(btOK_Click);
            // 
            // AboutDialog
            // 
            AcceptButton = btOK;
            AutoScaleDimensions = new SizeF(7F, 15F);
            AutoScaleMode = AutoScaleMode.Font;
            CancelButton = btOK;
            ClientSize = new Size(284, 151);
            Controls.Add(tableLayoutPanel1);
            Font = new Font("Segoe UI", 9F);
            FormBorderStyle = FormBorderStyle.FixedDialog;
            MaximizeBox = false;
            MinimizeBox = false;
            Name = "AboutDialog";
            ShowInTaskbar = false;
            StartPosition = FormStartPosition.CenterParent;
            Tag = "Common.AboutRMS-CONFIG";
            Text = "AboutDialog";
            Load += new EventHandler(AboutDialog_Load);
            tableLayoutPanel1.ResumeLayout(false);
            tableLayoutPanel1.PerformLayout();
            ResumeLayout(false);
        }
    }
}
