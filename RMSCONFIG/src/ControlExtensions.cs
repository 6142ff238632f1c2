using System;
using System.Drawing;
using System.Reflection;
using System.Threading.Tasks;
using System.Windows.Forms;
using RMSCONFIG.Model;
using RMSCONFIG.Model.Devices;
using wDevicePortable.PortDriver;

namespace RMSCONFIG
{
    /// <summary>
    /// Helpers for controls used across the views.
    /// </summary>
    public static class ControlExtensions
    {
        /// <summary>
        /// Runs the action on the control's thread: queued with BeginInvoke from other threads, at once on its own.
        /// </summary>
        public static void BeginInvokeIfRequired<T>(this T control, Action<T> action) where T : Control
        {
            if (control.InvokeRequired)
            {
                if (!control.IsDisposed)
                    control.BeginInvoke(action, control);
            }
            else
                action(control);
        }

        /// <summary>
        /// Runs a device call on a Task while the control shows the wait cursor and takes no input.
        /// Back on the control's thread a failure is shown with ShowDeviceError, a success goes on to done.
        /// </summary>
        public static void StartDeviceCall<T>(this T control, Func<ActionResult> call, Action<T> done) where T : Control
        {
            control.Cursor = Cursors.WaitCursor;
            control.Enabled = false;
            var ts = new Task<ActionResult>(call);
            ts.ContinueWith((rt) =>
            {
                control.BeginInvokeIfRequired((t) =>
                {
                    t.Cursor = Cursors.Default;
                    t.Enabled = true;
                    ActionResult result = rt.IsFaulted ? ActionResult.Failed() : rt.Result;
                    if (result)
                        done?.Invoke(t);
                    else
                        ShowDeviceError(result);
                });
            });
            ts.Start();
        }

        /// <summary>
        /// Shows a failed device call as DeviceControlMeasure.EndSwitchDO does: a write timeout or a
        /// refused write as write protection, anything else as a communication error.
        /// </summary>
        public static void ShowDeviceError(ActionResult result)
        {
            if (RoModbusProtocoll.Status.WriteTimeout.Equals(result.FailReason) ||
                RoModbusProtocoll.Status.WriteFailed.Equals(result.FailReason))
            {
                MessageBox.Show(LanguageData.GetText("Errors.IsWriteProtected"), LanguageData.GetText("Errors.Error"), MessageBoxButtons.OK, MessageBoxIcon.Warning);
            }
            else
            {
                MessageBox.Show(LanguageData.GetText("Errors.CommunicationError"), LanguageData.GetText("Errors.Error"), MessageBoxButtons.OK, MessageBoxIcon.Warning);
            }
        }

        /// <summary>
        /// Sets the protected DoubleBuffered property to reduce flicker.
        /// </summary>
        public static void SetDoubleBuffered(this Control control)
        {
            typeof(Control).GetProperty("DoubleBuffered", BindingFlags.Instance | BindingFlags.NonPublic).SetValue(control, true, null);
        }

        /// <summary>
        /// Shows a grey hint inside the empty text box while it has no focus; the box's Text stays empty.
        /// </summary>
        public static void SetCueText(this TextBox textBox, string cueText)
        {
            Label cue = new Label()
            {
                Text = cueText,
                ForeColor = SystemColors.GrayText,
                BackColor = textBox.BackColor,
                AutoSize = true,
                Location = new Point(1, 1),
                Cursor = Cursors.IBeam,
            };
            Action update = () => cue.Visible = textBox.TextLength == 0 && !textBox.Focused;
            cue.Click += (s, e) => textBox.Focus();
            textBox.TextChanged += (s, e) => update();
            textBox.GotFocus += (s, e) => update();
            textBox.LostFocus += (s, e) => update();
            textBox.Controls.Add(cue);
            update();
        }

        /// <summary>
        /// Replaces the spaces of the column headers by non-breaking spaces so headers stay on one line.
        /// </summary>
        public static void MakeNonBreakingHeaderTexts(this DataGridView grid)
        {
            foreach (DataGridViewColumn column in grid.Columns)
                column.HeaderText = column.HeaderText?.Replace(' ', '\u00A0');
        }
    }
}
