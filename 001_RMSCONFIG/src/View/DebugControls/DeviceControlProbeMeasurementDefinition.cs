using System;
using System.Drawing;
using System.Windows.Forms;
using RMSCONFIG.Model;
using RMSCONFIG.Model.Devices;

namespace RMSCONFIG.View.DebugControls
{
    /// <summary>
    /// Measurement definition page (debug flag only): the device's measurement definition read,
    /// edited in a property grid and written.
    /// </summary>
    public class DeviceControlProbeMeasurementDefinition : UserControl
    {
        #region Fields
        private TableLayoutPanel tlpMain;
        private FlowLayoutPanel flpButtons;
        private Button btRead;
        private Button btWrite;
        private PropertyGrid pgDefinition;
        private BaseDevice _Dev;
        #endregion

        public DeviceControlProbeMeasurementDefinition()
        {
            InitializeComponent();
        }

        public void SetDevice(BaseDevice d)
        {
            _Dev = d;
        }

        private void DeviceControlProbeMeasurementDefinition_Load(object sender, EventArgs e)
        {
            if (DesignMode) return;
            LanguageData.LanguageChanged += (ss, ee) => LanguageData.Localize(this);
            LanguageData.Localize(this);
            _Dev.MeasurementDefinitionUpdated += (ss, ee) => this.BeginInvokeIfRequired(t => t.UpdateDefinition());
            UpdateDefinition();
        }

        private void UpdateDefinition()
        {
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

        private void InitializeComponent()
        {
            tlpMain = new TableLayoutPanel();
            flpButtons = new FlowLayoutPanel();
            btRead = new Button();
            btWrite = new Button();
            pgDefinition = new PropertyGrid();
            tlpMain.SuspendLayout();
            flpButtons.SuspendLayout();
            SuspendLayout();
            // 
            // tlpMain
            // 
            tlpMain.ColumnCount = 1;
            tlpMain.ColumnStyles.Add(new ColumnStyle(SizeType.Percent, 100F));
            tlpMain.Controls.Add(flpButtons, 0, 0);
            tlpMain.Controls.Add(pgDefinition, 0, 1);
            tlpMain.Dock = DockStyle.Fill;
            tlpMain.Name = "tlpMain";
            tlpMain.RowCount = 2;
            tlpMain.RowStyles.Add(new RowStyle());
            tlpMain.RowStyles.Add(new RowStyle(SizeType.Percent, 100F));
            // 
            // flpButtons
            // 
            flpButtons.AutoSize = true;
            flpButtons.Controls.AddRange(new Control[] { btRead, btWrite });
            flpButtons.Dock = DockStyle.Fill;
            flpButtons.Name = "flpButtons";
            // 
            // btRead
            // 
            btRead.AutoSize = true;
            btRead.Name = "btRead";
            btRead.Size = new Size(100, 27);
            btRead.Tag = "Common.Read";
            btRead.Text = "xRead";
            btRead.UseVisualStyleBackColor = true;
            btRead.Click += new EventHandler(btRead_Click);
            // 
            // btWrite
            // 
            btWrite.AutoSize = true;
            btWrite.Name = "btWrite";
            btWrite.Size = new Size(100, 27);
            btWrite.Tag = "Common.Write";
            btWrite.Text = "xWrite";
            btWrite.UseVisualStyleBackColor = true;
            btWrite.Click += new EventHandler(btWrite_Click);
            // 
            // pgDefinition
            // 
            pgDefinition.Dock = DockStyle.Fill;
            pgDefinition.Name = "pgDefinition";
            pgDefinition.ToolbarVisible = false;
            // 
            // DeviceControlProbeMeasurementDefinition
            // 
            Controls.Add(tlpMain);
            Font = new Font("Segoe UI", 9F);
            Name = "DeviceControlProbeMeasurementDefinition";
            Size = new Size(786, 568);
            Load += new EventHandler(DeviceControlProbeMeasurementDefinition_Load);
            flpButtons.ResumeLayout(false);
            flpButtons.PerformLayout();
            tlpMain.ResumeLayout(false);
            tlpMain.PerformLayout();
            ResumeLayout(false);
        }
    }
}
