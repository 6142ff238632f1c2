// Stand-in for the devices: one simulated device that keeps its data objects in memory and answers requests.
using System;
using System.Collections.Generic;
using System.Linq;
using wDevicePortable.Driver;
using wDevicePortable.Driver.Enums;
using wDevicePortable.Driver.Factory;
using wDevicePortable.Driver.Identify;
using wDevicePortable.Driver.Measurement;
using wDevicePortable.Driver.Test;
using wDevicePortable.Driver.WriteProtection;
using wDevicePortable.Model;
using wDevicePortable.PortDriver;
using Status = wDevicePortable.PortDriver.RoModbusProtocoll.Status;

namespace DeviceSim
{
   /// <summary>
   /// A device of one firmware: a data object per type its firmware supports (FirmwareTable),
   /// read and written through functions 65/66. A read returns the stored object unless Reads
   /// computes the answer from the request; a write stores the object unless Writes handles it.
   /// Unknown types answer NotImplemented; a write protected device refuses every write but the
   /// protection switch itself.
   /// </summary>
   public class SimDevice
   {
      public readonly Dictionary<Type, object> Data = new Dictionary<Type, object>();
      public readonly Dictionary<Type, Func<object, object>> Reads = new Dictionary<Type, Func<object, object>>();
      public readonly Dictionary<Type, Func<object, Status>> Writes = new Dictionary<Type, Func<object, Status>>();

      /// <summary> value type of each measured value, in the order of MeasurementData.Values </summary>
      public MeasurePointType[] Channels { get; set; } = new MeasurePointType[0];

      /// <summary> digital output states by value index </summary>
      public readonly Dictionary<int, bool> Outputs = new Dictionary<int, bool>();

      public bool WriteProtected { get; set; }

      /// <summary> network settings as the discovery answer carries them; null without network </summary>
      public UdpDiscoveryAnswer Net { get; set; }

      /// <summary> raised with the new address when written network settings change the IP: the device's listeners move there </summary>
      public event Action<IPAddress> Moved;

      public SimDevice(FirmwareID firmware, uint serial, string rpc)
      {
         Data[typeof(IdentifyData)] = new IdentifyData() { IdentifyFormat = 1, FirmwareId = firmware };
         foreach (Type t in FirmwareTable.GetSupportedTypes(firmware).Where(t => t.GetConstructor(Type.EmptyTypes) != null))
            Data[t] = Activator.CreateInstance(t);
         Data[typeof(FactoryData)] = new FactoryData() { Serial = serial, RPC = rpc };
         Reads[typeof(MeasurementData)] = req => Measure(DateTime.UtcNow);
         Writes[typeof(WriteProtectionData)] = o => { WriteProtected = ((WriteProtectionData)o).EnableWriteProtection; return Status.OK; };
         Writes[typeof(TestDataSetDigitalOutput)] = o =>
         {
            var d = (TestDataSetDigitalOutput)o;
            if (d.Output >= Channels.Length || Channels[d.Output] != MeasurePointType.DigitalOutput)
               return Status.NotImplemented;
            Outputs[d.Output] = d.Enable;
            return Status.OK;
         };
      }

      public uint Serial => ((FactoryData)Data[typeof(FactoryData)]).Serial;

      /// <summary> a LAN logger at ip: temperature, humidity, a digital input and a digital output </summary>
      public static SimDevice LanLogger(uint serial, string ip)
      {
         var mac = new byte[] { 0x02, 0x52, (byte)(serial >> 24), (byte)(serial >> 16), (byte)(serial >> 8), (byte)serial };
         return DevicePages.Add(new SimDevice(FirmwareID.LanLogger, serial, "LAN-TH-DIO")
         {
            Channels = new[] { MeasurePointType.Temperature, MeasurePointType.RH, MeasurePointType.DigitalInput, MeasurePointType.DigitalOutput },
            Net = new UdpDiscoveryAnswer()
            {
               DeviceID = DeviceType.LanLogger,
               Serial = serial,
               IP = IPAddress.Parse(ip),
               MAC = new PhysicalAddress(mac),
               Mask = IPAddress.Parse("255.255.255.0"),
            },
         });
      }

      /// <summary> a serial (Modbus RTU) logger: temperature and humidity </summary>
      public static SimDevice SerialLogger(uint serial)
      {
         return DevicePages.Add(new SimDevice(FirmwareID.HCD, serial, "HCD-TH")
         {
            Channels = new[] { MeasurePointType.Temperature, MeasurePointType.RH },
         });
      }

      /// <summary> a radio logger behind the dongle (RadioDongle): temperature and humidity </summary>
      public static SimDevice RfLogger(uint serial)
      {
         return DevicePages.Add(new SimDevice(FirmwareID.RfMiniLogger, serial, "RF-TH")
         {
            Channels = new[] { MeasurePointType.Temperature, MeasurePointType.RH },
         });
      }

      /// <summary>
      /// Takes network settings written to the device (call it under the device's lock).
      /// </summary>
      public void SetNet(UdpDiscoveryAnswer cfg)
      {
         bool moved = !cfg.IP.Equals(Net.IP);
         Net.IP = cfg.IP;
         Net.Mask = cfg.Mask;
         Net.Gateway = cfg.Gateway;
         Net.DHCP = cfg.DHCP;
         if (moved)
            Moved?.Invoke(cfg.IP);
      }

      /// <summary>
      /// Answer data to a request of function 65 or 66; null for other functions.
      /// </summary>
      public byte[] Handle(byte function, byte[] request)
      {
         object obj = RoModbusProtocoll.UnpackObject(request, 0, request.Length);
         lock (this)
         {
            if (obj == null || !Data.ContainsKey(obj.GetType()))
               return RoModbusProtocoll.PackAnswer(Status.NotImplemented, null);
            Type t = obj.GetType();
            if (function == RoModbusProtocoll.FunctionReadObject)
            {
               // a read that finds nothing (e.g. no such index) answers NotImplemented
               object answer = Reads.TryGetValue(t, out var read) ? read(obj) : Data[t];
               return RoModbusProtocoll.PackAnswer(answer == null ? Status.NotImplemented : Status.OK, answer);
            }
            if (function != RoModbusProtocoll.FunctionWriteObject)
               return null;
            if (WriteProtected && !(obj is WriteProtectionData))
               return RoModbusProtocoll.PackAnswer(Status.WriteFailed, null);
            Status s = Status.OK;
            if (Writes.TryGetValue(t, out var write))
               s = write(obj);
            else
               Data[t] = obj;
            return RoModbusProtocoll.PackAnswer(s, s == Status.OK ? obj : null);
         }
      }

      public MeasurementData Measure(DateTime utc)
      {
         return new MeasurementData() { Values = Channels.Select((c, i) => new MeasurementValue() { ValueType = c, Value = Value(i, utc) }).ToArray() };
      }

      /// <summary>
      /// Value number index at the given time: slow waves around a plausible level (the serial
      /// shifts them), a digital input that toggles each minute, the digital outputs as switched.
      /// </summary>
      public float Value(int index, DateTime utc)
      {
         double s = (utc - new DateTime(2000, 1, 1)).TotalSeconds + Serial % 600;
         switch (Channels[index])
         {
            case MeasurePointType.Temperature: return (float)Math.Round(21 + 3 * Math.Sin(s * 2 * Math.PI / 600), 2);
            case MeasurePointType.RH: return (float)Math.Round(45 + 10 * Math.Sin(s * 2 * Math.PI / 900), 2);
            case MeasurePointType.DigitalInput: return (long)(s / 60) % 2;
            case MeasurePointType.DigitalOutput: return Outputs.TryGetValue(index, out bool on) && on ? 1 : 0;
            default: return (float)Math.Round(100 + 10 * Math.Sin(s * 2 * Math.PI / 1200), 2);
         }
      }
   }
}
