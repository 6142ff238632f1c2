// Stand-in for the devices: what the device tab pages read and write (properties, status, events, log, adjust, firmware).
using System;
using System.Collections.Generic;
using System.Linq;
using wDevicePortable.Driver.AcquireUser;
using wDevicePortable.Driver.AdjustInfo;
using wDevicePortable.Driver.AdjustUser;
using wDevicePortable.Driver.DeleteAcquiredUser;
using wDevicePortable.Driver.DeleteLogData;
using wDevicePortable.Driver.Enums;
using wDevicePortable.Driver.Event2;
using wDevicePortable.Driver.Factory;
using wDevicePortable.Driver.FirmwareUpdate;
using wDevicePortable.Driver.Log;
using wDevicePortable.Driver.Measurement;
using wDevicePortable.Driver.MeasurementDefinition;
using wDevicePortable.Driver.Properties;
using wDevicePortable.Driver.ResetAdjustUser;
using wDevicePortable.Driver.Status;
using wDevicePortable.Driver.Test;
using wDevicePortable.Driver.WriteProtection;
using Status = wDevicePortable.PortDriver.RoModbusProtocoll.Status;

namespace DeviceSim
{
   /// <summary>
   /// The state behind a device's Info, Settings, Log data, Adjust and measurement definition
   /// pages, served through its Reads/Writes handlers (under the device's lock). It fits any device
   /// kind: a handler for a data type its firmware lacks is never reached.
   /// The log holds an entry per log interval since the log was started (3 days before power on,
   /// or when it was deleted); its values are the device's values at that time. Measured values
   /// go through the user adjustment in force: value = raw * Gain + Offset.
   /// </summary>
   public class DevicePages
   {
      /// <summary> a log read returns the whole pages of this many entries that hold the range </summary>
      const int LogPage = 32;

      readonly SimDevice _Dev;
      readonly List<EventEntry> _Events = new List<EventEntry>();
      readonly List<EventEntry> _States = new List<EventEntry>();
      readonly Dictionary<(MeasurePointType, byte), AdjustInfoData> _Adjust = new Dictionary<(MeasurePointType, byte), AdjustInfoData>();
      DateTime _LogStart;
      List<byte[]> _FirmwareParts;

      /// <summary>
      /// Gives the device its page data and handlers; returns the device.
      /// </summary>
      public static SimDevice Add(SimDevice dev)
      {
         new DevicePages(dev);
         return dev;
      }

      DevicePages(SimDevice dev)
      {
         _Dev = dev;
         DateTime now = DateTime.UtcNow;
         _LogStart = now.AddDays(-3);
         _States.Add(new EventEntry() { Timestamp = now, Id = (ushort)EventId.PowerOn });
         _States.Add(new EventEntry() { Timestamp = now, Id = (ushort)EventId.ProbeOK });

         var factory = (FactoryData)dev.Data[typeof(FactoryData)];
         factory.HardwareVersion = "1.2";
         factory.FirmwareVersion = "1.0.0";
         factory.ProductionDate = now.Date.AddYears(-1);

         dev.Reads[typeof(MeasurementData)] = req =>
         {
            var m = dev.Measure(DateTime.UtcNow);
            for (int i = 0; i < m.Values.Length; i++)
               m.Values[i].Value = Adjusted(i, m.Values[i].Value);
            return m;
         };
         dev.Reads[typeof(EventData2)] = req => { var e = (EventData2)req; e.Events = InRange(_Events, e.FromTime, e.ToTime); return e; };
         dev.Reads[typeof(StateLog)] = req => { var s = (StateLog)req; s.Entries = InRange(_States, s.FromTime, s.ToTime); return s; };
         dev.Writes[typeof(WriteProtectionData)] = o =>
         {
            bool on = ((WriteProtectionData)o).EnableWriteProtection;
            if (on != dev.WriteProtected)
               AddEvent(on ? EventId.WriteProtectionOn : EventId.WriteProtectionOff);
            dev.WriteProtected = on;
            return Status.OK;
         };
         dev.Writes[typeof(TestDataReset)] = o =>
         {
            // a restart: the outputs go off
            dev.Outputs.Clear();
            AddEvent(EventId.Reset);
            _States.Add(new EventEntry() { Timestamp = DateTime.UtcNow, Id = (ushort)EventId.PowerOn });
            return Status.OK;
         };
         dev.Writes[typeof(TestDataClearDataLog)] = dev.Writes[typeof(DeleteLogDataData)] = o =>
         {
            _LogStart = DateTime.UtcNow;
            AddEvent(EventId.LogDeleted);
            return Status.OK;
         };
         dev.Writes[typeof(FirmwareUpdateData)] = o => FirmwarePart((FirmwareUpdateData)o);

         foreach (Type t in dev.Data.Keys.ToList())
         {
            if (typeof(PropertiesData).IsAssignableFrom(t))
            {
               var p = (PropertiesData)dev.Data[t];
               p.Name = factory.RPC + " " + factory.Serial;
               p.LogInterval = 60;
               if (p is IPropertiesData_Modbus_RTU rtu)
                  rtu.Address = 1;
               dev.Writes[t] = o => WriteProperties(t, (PropertiesData)o);
            }
            else if (typeof(StatusData).IsAssignableFrom(t))
               dev.Reads[t] = req =>
               {
                  var s = (StatusData)req;
                  s.DeviceTime = DateTime.UtcNow;
                  s.WriteProtected = dev.WriteProtected;
                  s.LogCount = (uint)((DateTime.UtcNow - _LogStart).Ticks / Interval.Ticks);
                  return s;
               };
            else if (typeof(LogData).IsAssignableFrom(t))
               dev.Reads[t] = req => ReadLog((LogData)req);
            else if (typeof(MeasurementDefinitionData).IsAssignableFrom(t))
            {
               var md = (MeasurementDefinitionData)dev.Data[t];
               md.MeasureInterval = 1000;
               md.Averaging = 4;
               dev.Writes[t] = o => { dev.Data[t] = o; AddEvent(EventId.MeasurementDefinitionChanged); return Status.OK; };
            }
            else if (typeof(AdjustInfoData).IsAssignableFrom(t))
               dev.Reads[t] = req =>
               {
                  var a = (AdjustInfoData)req;
                  var s = AdjustState(a.ValueType, a.Index);
                  a.AcquiredPoints = s.AcquiredPoints.ToList();
                  a.AdjustDate = s.AdjustDate;
                  a.Gain = s.Gain;
                  a.Offset = s.Offset;
                  return a;
               };
            else if (typeof(AcquireDataUser).IsAssignableFrom(t))
               dev.Writes[t] = o => Acquire((AcquireDataUser)o);
            else if (typeof(AdjustDataUser).IsAssignableFrom(t))
               dev.Writes[t] = o => Adjust((AdjustDataUser)o);
            else if (typeof(ResetAdjustDataUser).IsAssignableFrom(t))
               dev.Writes[t] = o =>
               {
                  var r = (ResetAdjustDataUser)o;
                  var s = AdjustState(r.ValueType, r.Index);
                  s.Gain = 1f;
                  s.Offset = 0f;
                  s.AdjustDate = DateTime.MinValue;
                  AddEvent(EventId.FactoryAdjustRestored);
                  return Status.OK;
               };
            else if (typeof(DeleteAcquiredDataUser).IsAssignableFrom(t))
               dev.Writes[t] = o =>
               {
                  var d = (DeleteAcquiredDataUser)o;
                  if (AdjustState(d.ValueType, d.Index).AcquiredPoints.RemoveAll(p => p.Index == d.DeleteIndex) == 0)
                     return Status.WriteFailed;
                  AddEvent(EventId.PointDeleted);
                  return Status.OK;
               };
         }
      }

      TimeSpan Interval => TimeSpan.FromSeconds(_Dev.Data.Values.OfType<PropertiesData>().First().LogInterval);

      void AddEvent(EventId id, string description = null)
      {
         _Events.Add(new EventEntry() { Timestamp = DateTime.UtcNow, Id = (ushort)id, Description = description });
      }

      static List<EventEntry> InRange(List<EventEntry> entries, DateTime from, DateTime to)
      {
         return entries.Where(e => e.Timestamp >= from.ToUniversalTime() && e.Timestamp <= to.ToUniversalTime()).ToList();
      }

      Status WriteProperties(Type t, PropertiesData p)
      {
         // the log needs an interval
         if (p.LogInterval == 0)
            return Status.WriteFailed;
         var old = _Dev.Data[t] as IPropertiesData_Modbus_RTU;
         if (old != null && old.Address != ((IPropertiesData_Modbus_RTU)p).Address)
            AddEvent(EventId.AddressChanged, old.Address + " > " + ((IPropertiesData_Modbus_RTU)p).Address);
         else
            AddEvent(EventId.PropertiesChanged);
         _Dev.Data[t] = p;
         return Status.OK;
      }

      LogData ReadLog(LogData req)
      {
         DateTime now = DateTime.UtcNow;
         long step = Interval.Ticks;
         long last = (now - _LogStart).Ticks / step;
         // entry k (from 1) was logged at _LogStart + k * interval
         long first = Math.Max(1, ((req.From.ToUniversalTime() - _LogStart).Ticks + step - 1) / step);
         long end = Math.Min(last, (req.To.ToUniversalTime() - _LogStart).Ticks / step);
         req.Data = new List<LogDataEntry>();
         if (end < first)
            return req;
         first = (first - 1) / LogPage * LogPage + 1;
         end = Math.Min(last, ((end - 1) / LogPage + 1) * LogPage);
         for (long k = first; k <= end; k++)
         {
            DateTime t = _LogStart.AddTicks(k * step);
            req.Data.Add(new LogDataEntry()
            {
               Timestamp = t,
               MeasureValues = _Dev.Channels.Select((c, i) => (c, i)).GroupBy(c => c.c)
                  .ToDictionary(g => g.Key, g => g.Select(c => Adjusted(c.i, _Dev.Value(c.i, t))).ToList()),
            });
         }
         return req;
      }

      Status FirmwarePart(FirmwareUpdateData f)
      {
         if (f.PartNr == 0)
            _FirmwareParts = new List<byte[]>();
         // parts come in order from the first
         if (_FirmwareParts == null || f.PartNr != _FirmwareParts.Count)
            return Status.WriteFailed;
         _FirmwareParts.Add(f.Part);
         if (_FirmwareParts.Count == f.PartCount)
         {
            AddEvent(EventId.FirmwareUpdated, _FirmwareParts.Sum(p => p.Length) + " bytes");
            _FirmwareParts = null;
         }
         return Status.OK;
      }

      AdjustInfoData AdjustState(MeasurePointType type, byte probe)
      {
         if (!_Adjust.TryGetValue((type, probe), out var s))
            _Adjust[(type, probe)] = s = new AdjustInfoData() { ValueType = type, Index = probe };
         return s;
      }

      /// <summary>
      /// Channel number of probe Index of the value type; -1 when the device has no such probe.
      /// </summary>
      int Channel(MeasurePointType type, byte probe)
      {
         return Enumerable.Range(0, _Dev.Channels.Length).Where(i => _Dev.Channels[i] == type).Skip(probe).DefaultIfEmpty(-1).First();
      }

      float Adjusted(int channel, float raw)
      {
         var type = _Dev.Channels[channel];
         byte probe = (byte)_Dev.Channels.Take(channel).Count(c => c == type);
         return _Adjust.TryGetValue((type, probe), out var s) ? (float)Math.Round(raw * s.Gain + s.Offset, 2) : raw;
      }

      /// <summary>
      /// A point holds the raw value: the device's own, or the value the PC shows taken back through the adjustment.
      /// </summary>
      Status Acquire(AcquireDataUser a)
      {
         int ch = Channel(a.ValueType, a.Index);
         if (ch < 0)
            return Status.WriteFailed;
         var s = AdjustState(a.ValueType, a.Index);
         float raw = a is IAcquireDataUserWithMeasure_Base m ? (m.MeasureValue - s.Offset) / s.Gain : _Dev.Value(ch, DateTime.UtcNow);
         s.AcquiredPoints.Add(new AcquiredPoint()
         {
            Index = (byte)(s.AcquiredPoints.Count == 0 ? 0 : s.AcquiredPoints.Max(p => p.Index) + 1),
            AcquireDate = a.AcquireDate,
            RefValue = a.RefValue,
            MeasureValue = raw,
         });
         AddEvent(EventId.PointAcquired);
         return Status.OK;
      }

      /// <summary>
      /// The line through the acquired points (least squares; one point shifts the offset only).
      /// </summary>
      Status Adjust(AdjustDataUser a)
      {
         var s = AdjustState(a.ValueType, a.Index);
         var pts = s.AcquiredPoints;
         if (pts.Count == 0)
            return Status.WriteFailed;
         double mx = pts.Average(p => p.MeasureValue), my = pts.Average(p => p.RefValue);
         double sxx = pts.Sum(p => (p.MeasureValue - mx) * (p.MeasureValue - mx));
         double gain = sxx == 0 ? 1 : pts.Sum(p => (p.MeasureValue - mx) * (p.RefValue - my)) / sxx;
         s.Gain = (float)gain;
         s.Offset = (float)(my - gain * mx);
         s.AdjustDate = a.AdjustDate;
         if (a.DeleteAcquired)
            pts.Clear();
         AddEvent(EventId.Adjusted);
         return Status.OK;
      }
   }
}
