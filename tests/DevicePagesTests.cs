using System;
using System.IO;
using System.Linq;
using System.Threading;
using DeviceSim;
using RMSCONFIG.Model;
using RMSCONFIG.Model.Devices;
using wDevicePortable.Driver;
using wDevicePortable.Driver.Enums;
using wDevicePortable.Driver.Event2;
using wDevicePortable.Driver.Properties;
using wDevicePortable.PortDriver;
using Xunit;

namespace RMSCONFIG.Tests
{
    /// <summary>
    /// Jobs 12, 14, 15, 16 and 18: the device tab's calls on a ModbusDevice made as the search
    /// makes it, against a simulated device over TCP.
    /// </summary>
    public class DevicePagesTests
    {
        static int _NextAddress;

        public DevicePagesTests() { TestSetup.Init(); }

        /// <summary>
        /// Serves the simulated device at its own 127.0.4.x:502 and opens it as an added found device.
        /// </summary>
        static ModbusDevice Open(Func<string, SimDevice> create)
        {
            string ip = "127.0.4." + Interlocked.Increment(ref _NextAddress);
            SimDevice sim = create(ip);
            new TcpTransport(sim.Handle, ip);
            var found = new FoundDevice() { Driver = new wBaseDevice(typeof(wDeviceWin.PortDrivers.TCP_AutoClose), ip) };
            Assert.Equal(RoModbusProtocoll.Status.OK, found.Driver.ReadIdentify());
            return new ModbusDevice(1, found);
        }

        static ModbusDevice Lan() => Open(ip => SimDevice.LanLogger(4100000, ip));

        static EventId[] EventIds(BaseDevice dev)
        {
            Assert.True(dev.ReadEvents());
            return dev.Events.Events.Select(e => (EventId)e.Id).ToArray();
        }

        [Fact]
        public void PropertiesWrittenAreReadBackAndRefusedUnderWriteProtection()
        {
            var dev = Lan();
            Assert.True(dev.ReadProperties());
            dev.Properties.Name = "Cold room";
            dev.Properties.LogInterval = 60;
            Assert.True(dev.WriteProperties());
            dev.Properties.Name = null;
            Assert.True(dev.ReadProperties());
            Assert.Equal("Cold room", dev.Properties.Name);
            Assert.Equal(60, dev.Properties.LogInterval);

            Assert.True(dev.SetWriteProtection(true));
            Assert.True(dev.UpdateStatus());
            Assert.True(dev.Status.WriteProtected);
            dev.Properties.Name = "Other";
            var refused = dev.WriteProperties();
            Assert.False(refused);
            Assert.Equal(RoModbusProtocoll.Status.WriteFailed, refused.FailReason);
            Assert.True(dev.SetWriteProtection(false));
            Assert.True(dev.ReadProperties());
            Assert.Equal("Cold room", dev.Properties.Name);

            // the device keeps no log without an interval
            dev.Properties.LogInterval = 0;
            Assert.False(dev.WriteProperties());
        }

        [Fact]
        public void ModbusAddressChangeIsKept()
        {
            var dev = Open(ip => SimDevice.SerialLogger(4200000));
            Assert.True(dev.ReadProperties());
            var rtu = Assert.IsAssignableFrom<IPropertiesData_Modbus_RTU>(dev.Properties);
            Assert.Equal(1, rtu.Address);
            Assert.True(dev.ChangeNetAddress(17));
            rtu.Address = 0;
            Assert.True(dev.ReadProperties());
            Assert.Equal(17, rtu.Address);
            Assert.Contains(EventId.AddressChanged, EventIds(dev));
        }

        [Fact]
        public void ResetRestartsTheDeviceWithItsOutputsOff()
        {
            var dev = Lan();
            Assert.True(dev.HasDeviceReset());
            Assert.True(dev.SwitchDO(3, true));
            Assert.True(dev.UpdateMeasurement());
            Assert.Equal(1f, dev.Measure.Values[3].Value);
            Assert.True(dev.ResetDevice());
            Assert.True(dev.UpdateMeasurement());
            Assert.Equal(0f, dev.Measure.Values[3].Value);
            Assert.True(dev.ReadStateLog());
            Assert.Equal(2, dev.StateLog.Entries.Count(e => e.Id == (ushort)EventId.PowerOn));
        }

        [Fact]
        public void FirmwareUpdateReportsProgressToTheEnd()
        {
            var dev = Lan();
            Assert.True(dev.HasFirmwareUpdate());
            string file = Path.Combine(TestSetup.NewTempDir(), "LanLogger.hex");
            File.WriteAllBytes(file, Enumerable.Range(0, 2500).Select(i => (byte)i).ToArray());
            var progress = new System.Collections.Generic.List<Tuple<int, int>>();
            Assert.True(dev.UpdateFirmware(file, (count, max) => progress.Add(Tuple.Create(count, max))));
            Assert.Equal(new[] { Tuple.Create(1, 3), Tuple.Create(2, 3), Tuple.Create(3, 3) }, progress);
            Assert.True(dev.ReadEvents());
            Assert.Equal("2500 bytes", dev.Events.Events.Single(e => e.Id == (ushort)EventId.FirmwareUpdated).Description);
        }

        [Fact]
        public void LogDownloadKeepsTheRangeInLocalTimeAbortDiscardsDeleteEmpties()
        {
            var dev = Lan();
            DateTime from = DateTime.Now.AddHours(-5), to = DateTime.Now.AddHours(-4);
            Assert.True(dev.DownloadLogData(from, to, new ManualResetEventSlim(), out var log, null));
            // an entry a minute for one hour, although the device answers whole pages of 32
            Assert.InRange(log.Data.Count, 60, 61);
            Assert.All(log.Data, e =>
            {
                Assert.Equal(DateTimeKind.Local, e.Timestamp.Kind);
                Assert.InRange(e.Timestamp, from, to);
                Assert.Equal(2, e.MeasureValues[MeasurePointType.Temperature].Count + e.MeasureValues[MeasurePointType.RH].Count);
            });

            Assert.False(dev.DownloadLogData(from, to, new ManualResetEventSlim(true), out log, null));
            Assert.Null(log);

            Assert.True(dev.DeleteLogData());
            Assert.True(dev.DownloadLogData(DateTime.Now.AddDays(-4), DateTime.Now, new ManualResetEventSlim(), out log, null));
            Assert.Empty(log.Data);
            Assert.True(dev.UpdateStatus());
            Assert.Equal(0u, dev.Status.LogCount);
        }

        [Fact]
        public void AcquireAdjustRestoreAndDeletePoint()
        {
            var dev = Lan();
            var T = MeasurePointType.Temperature;
            Assert.Equal(new[] { T, MeasurePointType.RH }, dev.GetSupportedAdjustTypes().ToArray());
            Assert.True(dev.Acquire(0, T, 20f));
            Assert.True(dev.AcquireWithValue(0, T, 30f, 28f, 28f));
            Assert.True(dev.ReadAdjustInfo(0, T, out var info));
            Assert.Equal(new[] { 20f, 30f }, info.AcquiredPoints.Select(p => p.RefValue));
            Assert.Equal(28f, info.AcquiredPoints[1].MeasureValue);
            Assert.Equal(DateTime.MinValue, info.AdjustDate);

            Assert.True(dev.Adjust(0, T));
            Assert.True(dev.ReadAdjustInfo(0, T, out info));
            Assert.NotEqual(DateTime.MinValue, info.AdjustDate);
            Assert.NotEqual(0f, info.Offset);
            Assert.Equal(AppSettings.KeepAcquiredForAdjust() ? 2 : 0, info.AcquiredPoints.Count);

            Assert.True(dev.RestoreFactoryAdjust(0, T));
            Assert.True(dev.ReadAdjustInfo(0, T, out info));
            Assert.Equal(DateTime.MinValue, info.AdjustDate);
            Assert.Equal(1f, info.Gain);

            Assert.True(dev.Acquire(0, T, 22f));
            Assert.True(dev.ReadAdjustInfo(0, T, out info));
            byte last = info.AcquiredPoints.Last().Index;
            Assert.True(dev.DeletePoint(0, last, T));
            Assert.True(dev.ReadAdjustInfo(0, T, out info));
            Assert.DoesNotContain(info.AcquiredPoints, p => p.Index == last);
            Assert.False(dev.DeletePoint(0, last, T));
            // the LAN logger has one temperature probe, and no adjustment without points
            Assert.False(dev.Acquire(1, T, 20f));
            Assert.False(dev.Adjust(0, MeasurePointType.RH));
        }

        [Fact]
        public void MeasurementDefinitionRoundTrip()
        {
            var dev = Lan();
            Assert.True(dev.HasMeasurementDefinition());
            Assert.True(dev.ReadMeasurementDefinition());
            Assert.Equal(4, dev.MeasurementDefinition.Averaging);
            dev.MeasurementDefinition.Averaging = 16;
            dev.MeasurementDefinition.Calculation = ProbeCalculation.DewPoint;
            Assert.True(dev.WriteMeasurementDefinition());
            dev.MeasurementDefinition.Averaging = 0;
            Assert.True(dev.ReadMeasurementDefinition());
            Assert.Equal(16, dev.MeasurementDefinition.Averaging);
            Assert.Equal(ProbeCalculation.DewPoint, dev.MeasurementDefinition.Calculation);
        }

        [Fact]
        public void EventsRecordWhatWasDoneWithNamedTexts()
        {
            var dev = Lan();
            Assert.True(dev.SetWriteProtection(true));
            Assert.True(dev.SetWriteProtection(false));
            Assert.True(dev.DeleteLogData());
            Assert.Equal(new[] { EventId.WriteProtectionOn, EventId.WriteProtectionOff, EventId.LogDeleted }, EventIds(dev));
            Assert.True(dev.ReadStateLog());
            Assert.Contains(dev.StateLog.Entries, e => e.Id == (ushort)EventId.ProbeOK);
            foreach (EventId id in Enum.GetValues(typeof(EventId)))
                Assert.DoesNotContain("##", LanguageData.GetText("AuditTrailNames." + id));
        }
    }
}
