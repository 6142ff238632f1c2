/*
 * Exercises the gateway side of the program against DeviceSim simulators. Each test starts a
 * Gateway, and in one test a Converter, on its own loopback address. The test then reaches it
 * either through a StandaloneGatewayDevice built by Connect or through the whole program started
 * by StartTests.RunProgram. Device-level tests call Update to pull the gateway's device list, then
 * check devices, intervals and measure point history. Dialog tests go through Drive, which opens a
 * dialog modally on the UI thread and acts on each expected form in a fixed order from an idle
 * handler. Reflection reaches private fields and methods where no public way in exists.
 */
using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Reflection;
using System.Threading;
using System.Windows.Forms;
using DeviceSim;
using RMSCONFIG.Controller;
using RMSCONFIG.Model;
using RMSCONFIG.Model.Devices;
using RMSCONFIG.View;
using RMSCONFIG.View.Controls.SAG;
using wDevicePortable.Driver;
using wDevicePortable.Driver.Enums;
using wDevicePortable.Driver.SAG;
using wDeviceWin.PortDrivers;
using Xunit;

namespace RMSCONFIG.Tests
{
   /// <summary>
   /// Gateway and converter routing, the gateway's devices and its Modbus and SNMP tables, against in-process DeviceSim gateways and
   /// converters on 127.0.6.x, one address per test.
   /// </summary>
   public class GatewayTests
   {
      /// <summary>
      /// xUnit makes a new instance for every test, so TestSetup.Init runs before each one.
      /// </summary>
      public GatewayTests() { TestSetup.Init(); }

      /// <summary>
      /// Searches the whole control tree. Single throws if the name matches no control or more than
      /// one, so a renamed or duplicated control fails the test right here.
      /// </summary>
      static T Find<T>(Control c, string name) where T : Control { return (T)c.Controls.Find(name, true).Single(); }

      /// <summary> a gateway at ip and the program's device for it, made from the found device as the search makes it </summary>
      static StandaloneGatewayDevice Connect(string ip, out Gateway gw)
      {
         gw = new Gateway(4100009, ip);
         // The transport to the simulator at ip has to be up before the identify read below.
         new TcpTransport(gw.Handle, ip);
         var driver = new wBaseDevice(typeof(TCP_AutoClose), ip);
         // An identify that is not OK stops the test here rather than in a later, less clear step;
         // the identified driver then goes into the FoundDevice.
         Assert.Equal(wDevicePortable.PortDriver.RoModbusProtocoll.Status.OK, driver.ReadIdentify());
         return new StandaloneGatewayDevice(1000, new FoundDevice() { Driver = driver });
      }

      /// <summary>
      /// Runs dialogs on the UI thread: show() opens the first one modally, and on each idle pass
      /// the first step whose form is shown acts on it, in order; the last step's form ends the run.
      /// A message box the dialogs show ends the run too, and fails it with its text.
      /// </summary>
      static void Drive(Action show, params (Func<Form, bool> match, Action<Form> act)[] steps)
      {
         // Index of the step that may act next; steps run strictly in order, and at most one acts
         // per idle pass.
         int next = 0;
         string reported = null;
         EventHandler h = (s, e) =>
         {
            // The ?? keeps the first message box text once one was seen, so a later pass cannot
            // clear it.
            reported = reported ?? TestSetup.CloseMessageBox();
            // Once a box is reported, every modal form is closed so ShowDialog returns and the run
            // ends. The list is copied first because closing a form removes it from
            // Application.OpenForms.
            if (reported != null)
               foreach (Form m in Application.OpenForms.Cast<Form>().Where(x => x.Modal).ToList())
                  m.Close();
            // LastOrDefault takes the newest visible form that matches the next step, so a child
            // dialog open over its parent is found first. After the last step, f stays null and
            // later passes do nothing.
            Form f = next < steps.Length ? Application.OpenForms.Cast<Form>().LastOrDefault(x => x.Visible && steps[next].match(x)) : null;
            if (f != null)
               steps[next++].act(f);
         };
         // show blocks in ShowDialog while h handles idle passes, so the steps run inside that
         // modal loop. If the dialogs have not all closed within 60 s, the run fails as hung.
         Assert.True(UiThread.Run(() =>
         {
            using (TestSetup.WhileIdle(h))
               show();
         }).Wait(TimeSpan.FromSeconds(60)), "dialogs did not close");
         // A message box fails the test, and so does a run that ended before every step had acted.
         Assert.Null(reported);
         Assert.Equal(steps.Length, next);
      }

      /// <summary>
      /// A step that matches any shown form of type T and acts on it cast to T.
      /// </summary>
      static (Func<Form, bool>, Action<Form>) When<T>(Action<T> act) where T : Form { return (f => f is T, f => act((T)f)); }

      [Fact]
      public void NetworkSearchRoutesTheGatewayAndTheConverterToTheirControllers()
      {
         Environment.SetEnvironmentVariable("XDG_DATA_HOME", TestSetup.NewTempDir());
         // Only the simulated gateway is used here; Connect also checks that it answers.
         Connect("127.0.6.1", out Gateway gw);
         using (var conv = new Converter(4200009, "127.0.6.2"))
         using (TestSetup.WithoutUpdateOffer())
         {
            var found = new List<FoundDevice>();
            MainController main = StartTests.RunProgram(form =>
            {
               // The form's private _Main field gives the controller the form itself works with.
               var controller = (MainController)typeof(MainForm).GetField("_Main", BindingFlags.Instance | BindingFlags.NonPublic).GetValue(form);
               var search = new DeviceSearchDialog(controller, DeviceSearchDialog.SearchMode.Ethernet);
               // SearchNet is private. Invoking it with each simulator's discovery answer yields
               // the FoundDevice the search would make, without running a search.
               MethodInfo searchNet = typeof(DeviceSearchDialog).GetMethod("SearchNet", BindingFlags.Instance | BindingFlags.NonPublic);
               foreach (UdpDiscoveryAnswer disc in new[] { gw.Net, conv.Net })
                  found.Add((FoundDevice)searchNet.Invoke(search, new object[] { disc }));
               // Each found device goes to the controller, which must give the gateway and the
               // converter one tab each.
               found.ForEach(controller.AddFoundDevice);
               Assert.Equal(2, Find<TabControl>(form, "tcMainDevices").TabCount);
            });
            Assert.All(found, f => Assert.False(f.NetNotAvailable));
            // The gateway went to the gateway controller, and its saved form keeps the address it
            // was found at.
            Assert.Equal("127.0.6.1", ((StandaloneGatewaySaveDevice)main.StandaloneGatewayDeviceController.Devices.Single().ToSaveDevice()).PortAddress);
            ConverterDevice cd = main.ConverterDeviceController.Devices.Single();
            Assert.Equal(4200009u, cd.Serial);
            Assert.Equal("127.0.6.2", cd.IP.ToString());
            // Neither device may end up in the Modbus controller.
            Assert.Empty(main.ModbusDeviceController.Devices);
         }
      }

      [Fact]
      public void GatewayDevicesUpdateWithTheirHistory()
      {
         StandaloneGatewayDevice dev = Connect("127.0.6.3", out _);
         int updates = 0;
         // Each Update call raises the event once, as the count of 2 after two calls shows.
         dev.SAGDevicesUpdated += (s, e) => updates++;
         dev.Update();
         dev.Update();
         // Sorting by serial puts the wired sensor first and the radio sensor second.
         var devs = dev.Devices.Values.OrderBy(d => d.Serial).ToList();
         Assert.Equal(2, updates);
         Assert.Equal(new[] { SAG_SaveDeviceType.Wired, SAG_SaveDeviceType.RadioDevice }, devs.Select(d => d.Type).ToArray());
         Assert.Equal(TimeSpan.FromSeconds(20), devs[1].Interval);
         foreach (var p in devs.SelectMany(d => d.MeasurePoints.Values))
         {
            // Each Update adds one history entry to every measure point, so two updates give two
            // entries.
            Assert.Equal(2, p.History.Count);
            Assert.InRange(p.LastValue, 15f, 60f);
         }
         // A device's LastUpdate is the timestamp, Item1, of its newest history entry.
         Assert.Equal(devs[0].LastUpdate, devs[0].MeasurePoints.Values.First().History.Last().Item1);
      }

      [Fact]
      public void SearchedDevicesAddedWithTheirDescriptionShowInTheNextUpdate()
      {
         StandaloneGatewayDevice dev = Connect("127.0.6.4", out _);
         Drive(() => new SAGSearchDeviceDialog(dev).ShowDialog(),
            When<SAGSearchDeviceDialog>(d =>
            {
               Find<ComboBox>(d, "cbType").SelectedValue = SAG_SaveDeviceType.AC3000;
               Find<ComboBox>(d, "cbAc300SearchType").SelectedValue = SAG_AC3000SearchMode.ByNetworkRange;
               Find<TextBox>(d, "tbHost").Text = "10.0.0.9";
               Find<TextBox>(d, "tbAddr").Text = "3";
               Find<Button>(d, "btStartSearch").PerformClick();
            }),
            When<SAGAddDevicesDialog>(d =>
            {
               var grid = Find<DataGridView>(d, "dgvDevices");
               // The simulated search finds two devices; only the first one gets a description.
               Assert.Equal(2, grid.RowCount);
               grid.Rows[0].Cells["colDescription"].Value = "Hall";
               Find<Button>(d, "btAdd").PerformClick();
            }),
            (f => f is SAGSearchDeviceDialog && !Application.OpenForms.OfType<SAGAddDevicesDialog>().Any(), f => f.Close()));
         // The added devices appear only after the next Update pulls the list from the gateway.
         dev.Update();
         var added = dev.Devices.Values.Where(d => d.Type == SAG_SaveDeviceType.AC3000).OrderBy(d => d.Address).ToList();
         // The two found devices take the entered address 3 and the one after it, 4.
         Assert.Equal(new byte[] { 3, 4 }, added.Select(d => d.Address).ToArray());
         Assert.Equal("Hall", added[0].Description);
         Assert.All(added, d => Assert.Equal(3, d.MeasurePoints.Count));
         Assert.All(added, d => Assert.Equal("10.0.0.9", d.Host));
      }

      [Fact]
      public void PairedRadioDeviceGetsAFreeAddressAndShowsInTheNextUpdate()
      {
         StandaloneGatewayDevice dev = Connect("127.0.6.5", out Gateway gw);
         // The first Update loads the existing radio sensor, whose time slots must be kept out of
         // the offered addresses.
         dev.Update();
         List<byte> offered = null;
         Drive(() => new SAGSearchDeviceDialog(dev).ShowDialog(),
            When<SAGSearchDeviceDialog>(d =>
            {
               // Undefined as the type leads to radio pairing, which opens SAGAddRfDeviceDialog.
               Find<ComboBox>(d, "cbType").SelectedValue = SAG_SaveDeviceType.Undefined;
               Find<Button>(d, "btStartSearch").PerformClick();
            }),
            When<SAGAddRfDeviceDialog>(d =>
            {
               // Keeps the addresses the dialog offers, for checking after the run.
               offered = Find<ComboBox>(d, "cbAddress").Items.Cast<byte>().ToList();
               Find<TextBox>(d, "tbDescription").Text = "Cold room";
               Find<Button>(d, "btAdd").PerformClick();
            }),
            (f => f is SAGSearchDeviceDialog && !Application.OpenForms.OfType<SAGAddRfDeviceDialog>().Any(), f => f.Close()));
         // the radio sensor at address 5 every 20 s holds 5, 25 and 45 of the minute
         Assert.DoesNotContain((byte)5, offered);
         Assert.DoesNotContain((byte)25, offered);
         dev.Update();
         var rf = dev.Devices.Values.Single(d => d.Description == "Cold room");
         Assert.Equal(SAG_SaveDeviceType.RadioDevice, rf.Type);
         // The paired device's serial is the gateway's serial plus 1000. No address was picked in
         // the dialog, and the device got address 1.
         Assert.Equal(gw.Serial + 1000, rf.Serial);
         Assert.Equal(1, rf.Address);
         Assert.Equal(TimeSpan.FromMinutes(1), rf.Interval);
         Assert.Equal(2, rf.MeasurePoints.Count);
      }

      [Fact]
      public void RenameIntervalAndDeleteShowInTheNextUpdate()
      {
         StandaloneGatewayDevice dev = Connect("127.0.6.6", out _);
         dev.Update();
         var devs = dev.Devices.Values.OrderBy(d => d.Serial).ToList();
         // Both devices are asked for 30 s; the change only shows after the next Update.
         Assert.True(dev.ChangeDeviceDescriptionAndInterval(devs[0].Id, "Bus", 30));
         Assert.True(dev.ChangeDeviceDescriptionAndInterval(devs[1].Id, "Roof", 30));
         dev.Update();
         var changed = dev.Devices;
         Assert.Equal("Bus", changed[devs[0].Id].Description);
         // a basic device keeps its interval
         Assert.Equal(TimeSpan.FromSeconds(60), changed[devs[0].Id].Interval);
         Assert.Equal(TimeSpan.FromSeconds(30), changed[devs[1].Id].Interval);

         // Deleting returns true once; a second delete of the same id returns false.
         Assert.True(dev.DeleteDevice(devs[1].Id));
         Assert.False(dev.DeleteDevice(devs[1].Id));
         dev.Update();
         Assert.Equal(new[] { devs[0].Id }, dev.Devices.Keys);
      }

      [Fact]
      public void ModbusAndSnmpTablesListEveryDeviceAndMeasurePoint()
      {
         string ip = "127.0.6.7", file = TestSetup.NewSettingsFile();
         // The settings file names the gateway at ip, so the program restores it at start.
         TestSetup.SaveDevice(file, new StandaloneGatewaySaveDevice() { PortAddress = ip, IdnFirmwareId = FirmwareID.EthernetGatewayV1, IdnFactoryId = 2 });
         var gw = new Gateway(4100009, ip);
         string dir = TestSetup.NewTempDir();
         using (new TcpTransport(gw.Handle, ip))
         using (TestSetup.WithoutUpdateOffer())
            StartTests.RunProgram(form =>
            {
               // the gateway's page in its tab, filled by the controller's polling
               var tabs = Find<TabControl>(form, "tcMain");
               // The gateway's tab page exists only once the controller has polled the device.
               TestSetup.Wait(() => tabs.TabPages.ContainsKey("tpSAGDevices"));
               tabs.SelectedTab = tabs.TabPages["tpSAGDevices"];
               var page = (SAGControlDevices)tabs.SelectedTab.Controls[0];
               // The grid is filled with the gateway's two devices.
               TestSetup.Wait(() => Find<DataGridView>(page, "dgvSAGDevs").RowCount == 2);

               // The file dialog saves under the export's name; the error box of a machine that
               // has no program for .csv files is closed.
               string saveAs = null;
               bool exported = false, ended = false;
               var flags = BindingFlags.Instance | BindingFlags.NonPublic;
               // The handler runs on each pass while the program waits. It fills a shown file
               // dialog's file name through FileDialog's private fields and clicks Save, or closes
               // a message box. It stops once exported is set, and sets ended so the test knows it
               // has stopped.
               TestSetup.Until(() =>
               {
                  Form top = Application.OpenForms.Cast<Form>().LastOrDefault(f => f.Visible);
                  if (top?.GetType().Name == "DialogForm")
                  {
                     var fd = (FileDialog)top.GetType().GetField("owner", flags).GetValue(top);
                     ((ComboBox)typeof(FileDialog).GetField("fileNameComboBox", flags).GetValue(fd)).Text = saveAs;
                     ((Button)typeof(FileDialog).GetField("openSaveButton", flags).GetValue(fd)).PerformClick();
                  }
                  else if (top?.GetType().Name == "MessageBoxForm")
                     top.Close();
                  return ended = exported;
               });
               // saveAs must be set before each click, since the click opens the file dialog
               // modally and the handler reads saveAs while that dialog is shown.
               saveAs = Path.Combine(dir, "modbus.csv");
               Find<Button>(page, "btExpModbusTable").PerformClick();
               saveAs = Path.Combine(dir, "snmp.csv");
               Find<Button>(page, "btExpSnmpMib").PerformClick();
               // Both export clicks have returned, so the handler may stop.
               exported = true;
               TestSetup.Wait(() => ended);
               // Fails here if TestSetup kept a failure from the steps.
               TestSetup.ThrowStepFailure();
            });
         // After the program has ended, its settings file still lists the gateway with factory id
         // 2.
         var saved = wDevicePortable.PlattformImplementations.OSImpl.XMLSerialization.XMLDeSerialize<AppSettings>(true, File.ReadAllBytes(file));
         Assert.Equal(2, ((StandaloneGatewaySaveDevice)saved.DeviceList.Single()).IdnFactoryId);

         // the wired sensor's block from 100, the radio sensor's from 109, each with two values
         Assert.Equal(new[]
         {
            "Address;Info;Type;Length;Access", "",
            ";Wired sensor [4100010@ / 1]", "100;Device serial;uint32;2;RO", "102;Device last update;uint32 (unix timestamp);2;RO",
            "104;Device battery alarm;bool;1;RO", "105;Measure value;float;2;RO", "107;Measure value;float;2;RO", "",
            ";Radio sensor [4100011@]", "109;Device serial;uint32;2;RO", "111;Device last update;uint32 (unix timestamp);2;RO",
            "113;Device battery alarm;bool;1;RO", "114;Measure value;float;2;RO", "116;Measure value;float;2;RO",
         }, File.ReadAllLines(Path.Combine(dir, "modbus.csv")));
         // Each device block in the Modbus table above is 2 + 2 + 1 + 2 + 2 = 9 registers, so the
         // first spans 100 to 108 and the next starts at 109. The SNMP table has no serial row;
         // the serial is part of every OID instead, with .1.n for device values and .2.n for
         // measure values.
         string oid = "1.3.6.1.4.1.48460.249.";
         Assert.Equal(new[]
         {
            "OID;Info;Type;Access", "",
            ";Wired sensor [4100010@ / 1]", oid + "4100010.1.1;Device last update;uint32 (unix timestamp);GET", oid + "4100010.1.2;Device battery alarm;bool;GET",
            oid + "4100010.2.1;Measure value;float;GET", oid + "4100010.2.2;Measure value;float;GET", "",
            ";Radio sensor [4100011@]", oid + "4100011.1.1;Device last update;uint32 (unix timestamp);GET", oid + "4100011.1.2;Device battery alarm;bool;GET",
            oid + "4100011.2.1;Measure value;float;GET", oid + "4100011.2.2;Measure value;float;GET",
         }, File.ReadAllLines(Path.Combine(dir, "snmp.csv")));
      }

      [Fact]
      public void APartialReadKeepsTheDevicesAndTheirHistory()
      {
         StandaloneGatewayDevice dev = Connect("127.0.6.8", out Gateway gw);
         dev.Update();
         Func<object, object> read;
         lock (gw)
         {
            // The original handler is kept, both to restore it and to answer every other index.
            read = gw.Reads[typeof(MeasurePointInfoData)];
            // Reads of measure point index 1 now get null, so the next Update is only partial.
            gw.Reads[typeof(MeasurePointInfoData)] = r => ((MeasurePointInfoData)r).MeasurePointIndex == 1 ? null : read(r);
            // The first device is deleted on the gateway side only, without going through the
            // program.
            gw.Writes[typeof(DeletedDeviceData)](new DeletedDeviceData() { DeleteDeviceId = dev.Devices.Keys.First() });
         }
         dev.Update();
         // After the partial read both devices are still there, the deleted one included, and no
         // measure point gained a history entry.
         Assert.Equal(2, dev.Devices.Count);
         Assert.All(dev.Devices.Values.SelectMany(d => d.MeasurePoints.Values), p => Assert.Single(p.History));
         lock (gw)
            gw.Reads[typeof(MeasurePointInfoData)] = read;
         dev.Update();
         // With reads restored, the full Update drops the deleted device. The remaining one keeps
         // its entry from before the partial read, plus the new one.
         Assert.Equal(2, Assert.Single(dev.Devices).Value.MeasurePoints.Values.First().History.Count);
      }
   }
}
