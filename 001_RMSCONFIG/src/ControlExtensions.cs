using System;
using System.Drawing;
using System.Reflection;
using System.Windows.Forms;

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
