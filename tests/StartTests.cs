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
    /// Job 1: the program starts as AppStart does, and the next start finds what closing saved.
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
            void Shown(object s, EventArgs e)
            {
                MainForm form = Application.OpenForms.OfType<MainForm>().FirstOrDefault();
                if (form == null || !form.Visible) return;
                idle.Dispose();
                try { whileShown(form); }
                catch (Exception ex) { failure = ex; }
                form.Close();
            }
            Task run = UiThread.Run(() =>
            {
                idle = TestSetup.WhileIdle(Shown);
                main.Start();
            });
            Assert.True(run.Wait(TimeSpan.FromSeconds(60)), "the program did not stop");
            if (failure != null)
                throw new Exception("while the main window was shown", failure);
            return main;
        }


        [Fact]
        public void FirstStartCreatesSettingsAndNextStartRestoresThem()
        {
            string appData = TestSetup.NewTempDir();
            Environment.SetEnvironmentVariable("XDG_DATA_HOME", appData);
            string file = Path.Combine(Environment.GetFolderPath(Environment.SpecialFolder.LocalApplicationData), "Brasatra AG", "RMS-CONFIG", "appsettings.cfg");
            Assert.StartsWith(appData, file);
            using (TestSetup.WithoutUpdateOffer())
                CheckStartAndRestart(file);
        }

        void CheckStartAndRestart(string file)
        {

            RunProgram(form =>
            {
                Assert.DoesNotContain(AllTexts(form), t => t.StartsWith("##"));
                Assert.True(form.Controls.Find("pbRMS", true).Single().Visible, "illustration");
                form.Location = new Point(60, 40);
                form.Size = new Size(900, 650);
            });
            Assert.True(File.Exists(file), file);
            var saved = OSImpl.XMLSerialization.XMLDeSerialize<AppSettings>(true, File.ReadAllBytes(file));
            Assert.Equal(new Size(900, 650), saved.MainFormSize);
            Assert.NotNull(saved.Language);

            // A device in the saved list comes back as a tab and is saved again.
            saved.DeviceList.Add(new ModbusSaveDevice()
            {
                PortTypeName = typeof(wDeviceWin.PortDrivers.TCP_AutoClose).AssemblyQualifiedName,
                PortAddress = "127.0.0.1:1",
                IdnFirmwareId = wDevicePortable.Driver.Enums.FirmwareID.LanLogger,
            });
            File.WriteAllBytes(file, OSImpl.XMLSerialization.XMLSerialize(true, saved));

            var main = RunProgram(form =>
            {
                Assert.Equal(new Size(900, 650), form.Size);
                Assert.Equal(new Point(60, 40), form.Location);
                var tabs = (TabControl)form.Controls.Find("tcMainDevices", true).Single();
                Assert.Equal(1, tabs.TabCount);
                Assert.Equal("LAN logger [0]", tabs.TabPages[0].Text);
                Assert.False(form.Controls.Find("pbRMS", true).Single().Visible);
            });
            Assert.Single(main.ModbusDeviceController.Devices);
            saved = OSImpl.XMLSerialization.XMLDeSerialize<AppSettings>(true, File.ReadAllBytes(file));
            Assert.Equal("127.0.0.1:1", Assert.IsType<ModbusSaveDevice>(Assert.Single(saved.DeviceList)).PortAddress);
        }

        static System.Collections.Generic.IEnumerable<string> AllTexts(Form form)
        {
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
