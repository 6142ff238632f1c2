/*
 * Starts the program as its entry point does, on a dedicated UI thread, through RunProgram, which
 * the other test classes share. An idle handler hands the visible main window to the test action
 * and then closes the window so Start returns. The start test checks that the first run writes a
 * settings file with the window size and a language, and that the next run restores size and
 * position from it.
 */
using System;
using System.Threading.Tasks;
using System.Drawing;
using System.IO;
using System.Linq;
using System.Threading;
using System.Windows.Forms;
using RMSCONFIG.Controller;
using RMSCONFIG.Model;
using RMSCONFIG.View;
using wDevicePortable.PlattformImplementations;
using Xunit;

namespace RMSCONFIG.Tests
{
    /// <summary>
    /// The program starts as AppStart does, and the next start finds what closing saved.
    /// </summary>
    public class StartTests
    {
        public StartTests() { TestSetup.Init(); }

        /// <summary>
        /// Runs MainController.Start on its own UI thread, hands the shown main window to the action
        /// on that thread, then closes it and waits until the program has stopped.
        /// </summary>
        public static MainController RunProgram(Action<MainForm> whileShown)
        {
            MainController main = new MainController();
            Exception failure = null;
            IDisposable idle = null;
            // Runs on each idle until the main form is visible, then detaches so the action runs
            // only once.
            void Shown(object s, EventArgs e)
            {
                MainForm form = Application.OpenForms.OfType<MainForm>().FirstOrDefault();
                if (form == null || !form.Visible) return;
                idle.Dispose();
                try { whileShown(form); }
                catch (Exception ex) { failure = ex; }
                // Closing the window ends Start's message loop even when the action failed.
                form.Close();
            }
            Task run = UiThread.Run(() =>
            {
                // The idle hook goes in before Start, because Start does not return until the main
                // window closes.
                idle = TestSetup.WhileIdle(Shown);
                main.Start();
            });
            try { Assert.True(run.Wait(TimeSpan.FromSeconds(60)), "the program did not stop"); }
            finally { TestSetup.ForgetClosedWindows(); }
            if (failure != null)
                throw new Exception("while the main window was shown", failure);
            return main;
        }


        [Fact]
        public void FirstStartCreatesSettingsAndNextStartRestoresThem()
        {
            string file = TestSetup.NewSettingsFile();
            using (TestSetup.WithoutUpdateOffer())
                CheckStartAndRestart(file);
        }

        void CheckStartAndRestart(string file)
        {
            RunProgram(form =>
            {
                // No text shown may begin with "##"; AllTexts covers menus two levels deep and
                // top-level controls.
                Assert.DoesNotContain(AllTexts(form), t => t.StartsWith("##"));
                Assert.True(form.Controls.Find("pbRMS", true).Single().Visible, "illustration");
                form.Location = new Point(60, 40);
                // Size and position are changed here so the next start can show they were saved on
                // close.
                form.Size = new Size(900, 650);
            });
            Assert.True(File.Exists(file), file);
            // Reads the settings file back with the same serializer used for AppSettings.
            var saved = OSImpl.XMLSerialization.XMLDeSerialize<AppSettings>(true, File.ReadAllBytes(file));
            Assert.Equal(new Size(900, 650), saved.MainFormSize);
            Assert.NotNull(saved.Language);

            // The saved device list comes back as tabs: ModbusDeviceTests.
            RunProgram(form =>
            {
                Assert.Equal(new Size(900, 650), form.Size);
                Assert.Equal(new Point(60, 40), form.Location);
            });
        }

        static System.Collections.Generic.IEnumerable<string> AllTexts(Form form)
        {
            // Only top-level menu items and their direct drop-down items are listed, then the
            // form's direct child controls. Deeper submenus and nested controls are not visited.
            var menu = form.Controls.OfType<MenuStrip>().Single();
            foreach (ToolStripMenuItem top in menu.Items)
            {
                yield return top.Text;
                foreach (ToolStripItem item in top.DropDownItems)
                    yield return item.Text;
            }
            foreach (Control c in form.Controls)
                yield return c.Text;
        }
    }
}
