/*
 * Drives the Options dialog, the About dialog and the start-up update check through the real
 * forms. For Options and About, the action runs on the modal dialog from inside that dialog's own
 * message loop. For the update check, the action runs from the test thread while the UI thread is
 * blocked in ShowDialog. WhenShown must be registered before the call that opens the dialog, and
 * Offer rewrites the served update.xml before each CheckUpdate. The units live in static fields on
 * ValueFormatConvert, so Dispose puts them back to Celsius and ppm after every test.
 */
using System;
using System.IO;
using System.Linq;
using System.Reflection;
using System.Windows.Forms;
using RMSCONFIG.Controller;
using RMSCONFIG.Model;
using RMSCONFIG.View;
using wDevicePortable.Driver.Enums;
using Xunit;

namespace RMSCONFIG.Tests
{
    /// <summary>
    /// Settings > Options and the update check at start.
    /// </summary>
    public class OptionsAndUpdateTests : IDisposable
    {
        public OptionsAndUpdateTests() { TestSetup.Init(); }

        public void Dispose()
        {
            // The Options test leaves Fahrenheit set in this static, and it would otherwise carry
            // into later tests that convert values.
            ValueFormatConvert.TempUnit = AppSettings.UnitTemp.Celsius;
            ValueFormatConvert.CO2Unit = AppSettings.UnitCO2.ppm;
        }

        /// <summary>
        /// Runs the action on the first shown dialog of type T from inside its modal loop.
        /// </summary>
        static IDisposable WhenShown<T>(Action<T> act) where T : Form
        {
            // Dialogs open before this call (e.g. one left by an earlier update check) are not it.
            var before = Application.OpenForms.OfType<T>().ToList();
            // Declared first so the handler can dispose its own subscription. The idle event fires
            // repeatedly, and disposing it stops the action from running a second time.
            IDisposable idle = null;
            idle = TestSetup.WhileIdle((s, e) =>
            {
                // Requiring Visible skips a dialog that exists but is not shown yet. The action
                // then runs inside ShowDialog's loop, so its clicks end that loop.
                T dialog = Application.OpenForms.OfType<T>().FirstOrDefault(d => d.Visible && !before.Contains(d));
                if (dialog == null) return;
                idle.Dispose();
                act(dialog);
            });
            return idle;
        }

        /// <summary>
        /// Searches all descendants. Single throws when the name is missing or appears twice, so a
        /// renamed control fails the test at this lookup.
        /// </summary>
        internal static T Find<T>(Form form, string name) where T : Control { return (T)form.Controls.Find(name, true).Single(); }

        [Fact]
        public void OptionsOkAppliesUnitsAtOnceAndCancelKeepsThem()
        {
            Environment.SetEnvironmentVariable("XDG_DATA_HOME", TestSetup.NewTempDir());
            MainController main = null;
            using (TestSetup.WithoutUpdateOffer())
                main = StartTests.RunProgram(form =>
                {
                    // The controller is read from the form's private field through reflection.
                    var controller = (MainController)typeof(MainForm).GetField("_Main", BindingFlags.Instance | BindingFlags.NonPublic).GetValue(form);
                    // Registered before EditAppSettings, which blocks in ShowDialog until the OK
                    // click closes the dialog.
                    WhenShown<AppSettingsDialog>(d =>
                    {
                        Find<ComboBox>(d, "cbTemp").SelectedValue = AppSettings.UnitTemp.Fahrenheit;
                        Find<Button>(d, "btOK").PerformClick();
                    });
                    controller.EditAppSettings();
                    // OK takes effect at once: a value converted right after the dialog closes
                    // already carries the Fahrenheit unit.
                    Assert.Equal("°F", ValueFormatConvert.Create(MeasurePointType.Temperature, 25f).ConvertedUnit);

                    WhenShown<AppSettingsDialog>(d =>
                    {
                        Find<ComboBox>(d, "cbCO2").SelectedValue = AppSettings.UnitCO2.Percent;
                        Find<CheckBox>(d, "chkCheckUpdate").Checked = false;
                        Find<Button>(d, "btCancel").PerformClick();
                    });
                    // Cancel must drop all three edits. CO2 stays ppm here, and after the program
                    // stops the update check is still on.
                    controller.EditAppSettings();
                    Assert.Equal(AppSettings.UnitCO2.ppm, ValueFormatConvert.CO2Unit);
                });
            // Read after the program has stopped, so these values are what closing kept:
            // Fahrenheit from OK, and the untouched values from Cancel.
            Assert.Equal(AppSettings.UnitTemp.Fahrenheit, main.Settings.TempUnit);
            Assert.Equal(AppSettings.UnitCO2.ppm, main.Settings.CO2Unit);
            Assert.True(main.Settings.CheckUpdate);
        }

        [Fact]
        public void AboutShowsNameVersionAndMaker()
        {
            string[] texts = null;
            Assert.True(UiThread.Run(() =>
            {
                WhenShown<AboutDialog>(d =>
                {
                    texts = new[] { "lblAppName", "lblVersion", "lblMaker" }.Select(n => Find<Label>(d, n).Text).ToArray();
                    d.Close();
                });
                // AboutRMSConfig blocks until the dialog closes. The 60-second Wait turns a dialog
                // that never closes into a failed assertion instead of a hung run.
                new MainController().AboutRMSConfig();
            }).Wait(TimeSpan.FromSeconds(60)), "the About dialog did not close");
            Assert.Equal(new[] { "RMS-CONFIG", "1.0.0.0", "Brasatra AG" }, texts);
        }

        /// <summary>
        /// Serves an update.xml offering the version on the bench's update server (null: none).
        /// </summary>
        static void Offer(string version)
        {
            // BENCH_DIR overrides the default bench root. A version replaces the stub's
            // placeholder text so the served file offers that version; null deletes the file, so
            // the check finds nothing to offer.
            string file = Path.Combine(Environment.GetEnvironmentVariable("BENCH_DIR") ?? "/tmp/rms-bench", "www", "div", "me", "rmsconfig", "update.xml");
            if (version == null)
                File.Delete(file);
            else
                File.WriteAllText(file, File.ReadAllText(Path.Combine(TagScanner.RepoRoot(), "stubs", "update.xml")).Replace("99.0.0.0", version));
        }

        /// <summary>
        /// Runs the update check on the UI thread; from this thread, as a user would, reads and closes
        /// the dialog it opens (again until its ShowDialog returns).
        /// </summary>
        static UpdateInformation CheckUpdate()
        {
            UpdateInformation shown = null;
            // The check may block the UI thread in ShowDialog, so this thread polls every 200 ms
            // and closes the dialog itself.
            System.Threading.Tasks.Task run = UiThread.Run(SoftwareUpdate.CheckUpdate);
            int start = Environment.TickCount;
            while (!run.Wait(200))
            {
                // The int subtraction still gives the elapsed time when TickCount wraps. After 60
                // s the test fails rather than waiting forever.
                Assert.True(Environment.TickCount - start < 60000, "the update dialog did not close");
                var d = Application.OpenForms.OfType<UpdateSoftwareDialog>().FirstOrDefault(f => f.IsHandleCreated && f.Visible);
                // Invoke moves the work to the dialog's UI thread. The dialog's single
                // UpdateInformation field is found by its type and read before Close ends
                // ShowDialog.
                d?.Invoke(new Action(() =>
                {
                    shown = (UpdateInformation)typeof(UpdateSoftwareDialog).GetFields(BindingFlags.Instance | BindingFlags.NonPublic)
                        .Single(f => f.FieldType == typeof(UpdateInformation)).GetValue(d);
                    d.Close();
                }));
            }
            // Stays null when no dialog appeared during the check, meaning no update was offered.
            return shown;
        }

        [Fact]
        public void UpdateDialogOpensOnlyForANewerVersion()
        {
            // The finally block serves the stub's own offer again, so later update checks see the
            // default file.
            try
            {
                Offer("99.1.0.0");
                // Only a newer offer opens the dialog, and the dialog holds the offered version.
                // An older offer and a missing file both give null.
                Assert.Equal(new Version(99, 1, 0, 0), CheckUpdate().OnlineVersion);
                Offer("0.9.0.0");
                Assert.Null(CheckUpdate());
                Offer(null);
                Assert.Null(CheckUpdate());
            }
            finally { Offer("99.0.0.0"); }
        }
    }
}
