/*
 * Reads a discovered device's network answer into the form, validates the typed addresses and
 * writes them back to the device over UDP on a background task. btOK_Click parses all three
 * fields, stores them and the DHCP flag into the answer object, then starts WriteConfig. Its
 * continuation passes EndWriteConfig only whether the write threw; EndWriteConfig re-enables OK
 * and either shows an error or closes with OK.
 */
using System;
using System.Drawing;
using System.Threading.Tasks;
using System.Windows.Forms;
using RMSCONFIG.Model;
using wDevicePortable.Driver;
using wDevicePortable.PlattformImplementations;

namespace RMSCONFIG.View
{
    /// <summary>
    /// Edits the network settings of a device found by the network search (DHCP, IP, mask,
    /// gateway) and sends them to it by UDP; closes with OK once they are sent.
    /// </summary>
    public class UdpEthConfigDialog : Form
    {
        private System.ComponentModel.IContainer components;
        private TableLayoutPanel tableLayoutPanel1;
        private CheckBox cbDHCP;
        private Label lblIP;
        private TextBox tbIP;
        private Label lblMask;
        private TextBox tbMask;
        private Label lblGateway;
        private TextBox tbGateway;
        private Button btOK;
        private Button btCancel;

        /// <summary>
        /// Answer object that is read in Load, overwritten in btOK_Click and passed whole to
        /// WriteConfig.
        /// </summary>
        private UdpDiscoveryAnswer _Net;

        //------------------------------------------------------------------------
        public UdpEthConfigDialog(FoundDevice device)
        {
            InitializeComponent();
            _Net = device.NetDiscoveryData;
        }

        //------------------------------------------------------------------------
        private void UdpEthConfigDialog_Load(object sender, EventArgs e)
        {
            LanguageData.Localize(this);
            cbDHCP.Checked = _Net.DHCP;
            tbIP.Text = _Net.IP.ToString();
            tbMask.Text = _Net.Mask.ToString();
            tbGateway.Text = _Net.Gateway.ToString();
        }

        //------------------------------------------------------------------------
        private void btOK_Click(object sender, EventArgs e)
        {
            wDevicePortable.Model.IPAddress ip, mask, gateway;
            // Stops at the first field that does not parse; all three must be valid even when DHCP
            // is checked.
            if (!TryParse(tbIP, out ip) || !TryParse(tbMask, out mask) || !TryParse(tbGateway, out gateway))
            {
                MessageBox.Show(LanguageData.GetText("Errors.InvalidIPAddress"), LanguageData.GetText("Errors.Error"), MessageBoxButtons.OK, MessageBoxIcon.Warning);
                return;
            }
            // Set only after all parsing has passed, so an invalid entry leaves _Net unchanged;
            // once set, the values stay even if the write then fails.
            _Net.DHCP = cbDHCP.Checked;
            _Net.IP = ip;
            _Net.Mask = mask;
            _Net.Gateway = gateway;

            Cursor = Cursors.WaitCursor;
            // Only OK is disabled, so Cancel can still close the dialog while the write runs.
            btOK.Enabled = false;
            Task.Factory.StartNew(() => OSImpl.UdpDiscovery.WriteConfig(_Net)).ContinueWith(t =>
            {
                // Failure is taken only from an exception in WriteConfig; when it returns
                // normally, t.IsFaulted is false.
                this.BeginInvokeIfRequired(d => d.EndWriteConfig(t.IsFaulted));
            });
        }

        //------------------------------------------------------------------------
        private void EndWriteConfig(bool failed)
        {
            Cursor = Cursors.Default;
            btOK.Enabled = true;
            // On failure the dialog stays open with the entered values, so OK can be pressed
            // again.
            if (failed)
            {
                MessageBox.Show(LanguageData.GetText("Errors.CommunicationError"), LanguageData.GetText("Errors.Error"), MessageBoxButtons.OK, MessageBoxIcon.Warning);
                return;
            }
            DialogResult = DialogResult.OK;
            Close();
        }

        //------------------------------------------------------------------------
        private void btCancel_Click(object sender, EventArgs e)
        {
            DialogResult = DialogResult.Cancel;
            Close();
        }

        //------------------------------------------------------------------------
        private static bool TryParse(TextBox tb, out wDevicePortable.Model.IPAddress ip)
        {
            // Only a FormatException is turned into false; any other exception from Parse reaches
            // the caller.
            try
            {
                ip = wDevicePortable.Model.IPAddress.Parse(tb.Text);
                return true;
            }
            catch (FormatException)
            {
                // An out parameter must be assigned on every path, including the failing one.
                ip = null;
                return false;
            }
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
            cbDHCP = new CheckBox();
            lblIP = new Label();
            tbIP = new TextBox();
            lblMask = new Label();
            tbMask = new TextBox();
            lblGateway = new Label();
            tbGateway = new TextBox();
            btOK = new Button();
            btCancel = new Button();
            tableLayoutPanel1.SuspendLayout();
            SuspendLayout();
            // 
            // tableLayoutPanel1
            // 
            tableLayoutPanel1.ColumnCount = 2;
            tableLayoutPanel1.ColumnStyles.Add(new ColumnStyle(SizeType.Percent, 45F));
            tableLayoutPanel1.ColumnStyles.Add(new ColumnStyle(SizeType.Percent, 55F));
            tableLayoutPanel1.Controls.Add(cbDHCP, 0, 0);
            tableLayoutPanel1.Controls.Add(lblIP, 0, 1);
            tableLayoutPanel1.Controls.Add(tbIP, 1, 1);
            tableLayoutPanel1.Controls.Add(lblMask, 0, 2);
            tableLayoutPanel1.Controls.Add(tbMask, 1, 2);
            tableLayoutPanel1.Controls.Add(lblGateway, 0, 3);
            tableLayoutPanel1.Controls.Add(tbGateway, 1, 3);
            tableLayoutPanel1.Controls.Add(btOK, 0, 4);
            tableLayoutPanel1.Controls.Add(btCancel, 1, 4);
            tableLayoutPanel1.Dock = DockStyle.Fill;
            tableLayoutPanel1.Location = new Point(0, 0);
            tableLayoutPanel1.Name = "tableLayoutPanel1";
            tableLayoutPanel1.RowCount = 5;
            tableLayoutPanel1.RowStyles.Add(new RowStyle());
            tableLayoutPanel1.RowStyles.Add(new RowStyle());
            tableLayoutPanel1.RowStyles.Add(new RowStyle());
            tableLayoutPanel1.RowStyles.Add(new RowStyle());
            tableLayoutPanel1.RowStyles.Add(new RowStyle(SizeType.Percent, 100F));
            tableLayoutPanel1.Size = new Size(280, 160);
            tableLayoutPanel1.TabIndex = 0;
            // 
            // cbDHCP
            // 
            cbDHCP.AutoSize = true;
            tableLayoutPanel1.SetColumnSpan(cbDHCP, 2);
            cbDHCP.Location = new Point(3, 3);
            cbDHCP.Name = "cbDHCP";
            cbDHCP.Size = new Size(274, 22);
            cbDHCP.TabIndex = 0;
            cbDHCP.Tag = "Common.DHCP";
            cbDHCP.Text = "xDHCP";
            cbDHCP.UseVisualStyleBackColor = true;
            // 
            // lblIP
            // 
            lblIP.Anchor = AnchorStyles.Left;
            lblIP.AutoSize = true;
            lblIP.Name = "lblIP";
            lblIP.Tag = "Common.IPAddress";
            lblIP.Text = "xIP";
            // 
            // tbIP
            // 
            tbIP.Anchor = AnchorStyles.Left | AnchorStyles.Right;
            tbIP.Name = "tbIP";
            tbIP.TabIndex = 1;
            // 
            // lblMask
            // 
            lblMask.Anchor = AnchorStyles.Left;
            lblMask.AutoSize = true;
            lblMask.Name = "lblMask";
            lblMask.Tag = "Common.SubnetMask";
            lblMask.Text = "xMask";
            // 
            // tbMask
            // 
            tbMask.Anchor = AnchorStyles.Left | AnchorStyles.Right;
            tbMask.Name = "tbMask";
            tbMask.TabIndex = 2;
            // 
            // lblGateway
            // 
            lblGateway.Anchor = AnchorStyles.Left;
            lblGateway.AutoSize = true;
            lblGateway.Name = "lblGateway";
            lblGateway.Tag = "Common.Gateway";
            lblGateway.Text = "xGateway";
            // 
            // tbGateway
            // 
            tbGateway.Anchor = AnchorStyles.Left | AnchorStyles.Right;
            tbGateway.Name = "tbGateway";
            tbGateway.TabIndex = 3;
            // 
            // btOK
            // 
            btOK.Anchor = AnchorStyles.None;
            btOK.Name = "btOK";
            btOK.Size = new Size(87, 27);
            btOK.TabIndex = 4;
            btOK.Tag = "Common.OK";
            btOK.Text = "xOK";
            btOK.UseVisualStyleBackColor = true;
            btOK.Click += new EventHandler(btOK_Click);
            // 
            // btCancel
            // 
            btCancel.Anchor = AnchorStyles.None;
            btCancel.Name = "btCancel";
            btCancel.Size = new Size(87, 27);
            btCancel.TabIndex = 5;
            btCancel.Tag = "Common.Cancel";
            btCancel.Text = "xCancel";
            btCancel.UseVisualStyleBackColor = true;
            btCancel.Click += new EventHandler(btCancel_Click);
            // 
            // UdpEthConfigDialog
            // 
            AcceptButton = btOK;
            CancelButton = btCancel;
            AutoScaleDimensions = new SizeF(7F, 15F);
            AutoScaleMode = AutoScaleMode.Font;
            ClientSize = new Size(280, 160);
            Controls.Add(tableLayoutPanel1);
            Font = new Font("Segoe UI", 9F);
            FormBorderStyle = FormBorderStyle.FixedToolWindow;
            Name = "UdpEthConfigDialog";
            StartPosition = FormStartPosition.CenterParent;
            Tag = "Common.NetworkConfig";
            Text = "UdpEthConfigDialog";
            Load += new EventHandler(UdpEthConfigDialog_Load);
            tableLayoutPanel1.ResumeLayout(false);
            tableLayoutPanel1.PerformLayout();
            ResumeLayout(false);
        }
    }
}
