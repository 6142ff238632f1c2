using System;
using System.Drawing;
using System.Windows.Forms;
using RMSCONFIG.Model;
using wDevicePortable.Driver.Enums;
using wDevicePortable.Driver.Measurement;

namespace RMSCONFIG.View.Controls
{
    /// <summary>
    /// One tile of the measure page: value type, value in the user's unit and the curve colour. A
    /// digital output gets a switch button that raises SwitchDORequest with the wanted state.
    /// </summary>
    public partial class DeviceControlMeasureItem : UserControl
    {
        #region Fields
        private bool _ItemSelected = true;
        private float _Value;
        #endregion

        #region Events
        /// <summary> true asks to switch the output on, false off </summary>
        public event EventHandler<bool> SwitchDORequest;
        #endregion

        #region Properties
        /// <summary> a selected tile has its curve shown; an unselected one is drawn grey </summary>
        public bool ItemSelected
        {
            get { return _ItemSelected; }
            set
            {
                _ItemSelected = value;
                lblType.ForeColor = lblValue.ForeColor = value ? SystemColors.ControlText : SystemColors.GrayText;
            }
        }
        #endregion

        public DeviceControlMeasureItem()
        {
            InitializeComponent();
        }

        /// <summary> shows the value with its curve colour </summary>
        public void Update(MeasurementValue v, Color color)
        {
            _Value = v.Value;
            FormattedValue fv = ValueFormatConvert.Create(v.ValueType, v.Value);
            pnlColor.BackColor = color;
            lblType.Text = LanguageData.GetValueTypeName(v.ValueType);
            lblValue.Text = string.Format("{0} {1}", fv.ConvertedValueStr, fv.ConvertedUnit).Trim();
            btSwitch.Visible = v.ValueType == MeasurePointType.DigitalOutput;
            btSwitch.Text = LanguageData.GetSwitchOnOffText(v.Value);
        }

        private void btSwitch_Click(object sender, EventArgs e)
        {
            SwitchDORequest?.Invoke(this, _Value == 0);
        }

        private void Child_MouseClick(object sender, MouseEventArgs e)
        {
            // Clicks on the labels count as clicks on the tile.
            OnMouseClick(e);
        }
    }
}
