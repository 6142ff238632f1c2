// Stand-in for the devices: the standalone gateway with the devices and measure points behind it.
using System;
using System.Collections.Generic;
using System.Linq;
using wDevicePortable.Driver;
using wDevicePortable.Driver.Enums;
using wDevicePortable.Driver.RfInit;
using wDevicePortable.Driver.SAG;
using wDevicePortable.Driver.Status;
using wDevicePortable.Model;
using Status = wDevicePortable.PortDriver.RoModbusProtocoll.Status;
using MeasurePoint = wDevicePortable.Driver.SAG._SAGData.SearchResult.MeasurePoint;

namespace DeviceSim
{
   /// <summary>
   /// A gateway (EthernetGatewayV1) that keeps a list of devices, each with its measure points.
   /// A device reports at its interval: its last update is the clock rounded down to the interval,
   /// its values follow that time. Each device has a Modbus register block (serial, last update,
   /// battery alarm: 5 registers) followed by its points (a float: 2 registers, a digital: 1).
   /// Wired devices are the basic kind: they keep their interval. Pairing: while the pairing
   /// answer is on, a radio device's init request can be polled after a moment; sending it an
   /// address and interval pairs it, and only a paired radio device can be added.
   /// </summary>
   public class Gateway : SimDevice
   {
      class Dev
      {
         public long Id;
         public SAG_SaveDeviceType Type;
         public uint Serial;
         public string Description, Host;
         public byte Address;
         public bool Slave;
         public ushort Interval, ModbusStart;
         public List<Point> Points = new List<Point>();
      }

      class Point
      {
         public long Id;
         public MeasurePoint Info;
         public ushort ModbusStart;
      }

      readonly List<Dev> _Devs = new List<Dev>();
      long _NextId = 1;
      ushort _NextModbus = 100;
      DateTime _PairingSince = DateTime.MaxValue;
      RfInitRequestData _Request;
      /// <summary> the address and interval the device asking to be paired took; null before </summary>
      SendRfDeviceInitData _Paired;
      uint _NextRfSerial;

      public Gateway(uint serial, string ip) : base(FirmwareID.EthernetGatewayV1, serial, "SAG-ETH")
      {
         // first, so that the gateway's own status read below takes the place of the pages' one
         DevicePages.Add(this);
         Net = NetAnswer(DeviceType.SAG, serial, ip);
         _NextRfSerial = serial + 1000;
         Add(SAG_SaveDeviceType.Wired, serial + 1, "Wired sensor", "", 1, false, 60, Points(MeasurePointType.Temperature, MeasurePointType.RH));
         Add(SAG_SaveDeviceType.RadioDevice, serial + 2, "Radio sensor", "", 5, false, 20, Points(MeasurePointType.Temperature, MeasurePointType.RH));

         Reads[typeof(StatusData_SAG)] = r => new StatusData_SAG() { DeviceTime = DateTime.UtcNow, WriteProtected = WriteProtected, DeviceCount = (byte)_Devs.Count };
         Reads[typeof(DeviceInfoData)] = r => Info(((DeviceInfoData)r).DeviceIndex);
         Reads[typeof(MeasurePointInfoData)] = r => PointInfo((MeasurePointInfoData)r);
         Reads[typeof(SearchDeviceData)] = r => Search((SearchDeviceData)r);
         Reads[typeof(PollReceivedRfInitData)] = r => Poll();
         Writes[typeof(AddDeviceData)] = o =>
         {
            var a = (AddDeviceData)o;
            Add(a.Type, a.Serial, a.Description, a.Host, a.Address, a.Slave, 60, a.Points);
            return Status.OK;
         };
         Writes[typeof(DeletedDeviceData)] = o => _Devs.RemoveAll(d => d.Id == ((DeletedDeviceData)o).DeleteDeviceId) > 0 ? Status.OK : Status.NotImplemented;
         Writes[typeof(ChangeDeviceDescriptionAndIntervalData)] = o =>
         {
            var c = (ChangeDeviceDescriptionAndIntervalData)o;
            Dev d = _Devs.FirstOrDefault(x => x.Id == c.ChangeDeviceId);
            if (d == null)
               return Status.NotImplemented;
            d.Description = c.DeviceDescription;
            if (d.Type != DeviceSerialData.DeviceType.Basic)
               d.Interval = c.DeviceInterval;
            return Status.OK;
         };
         Writes[typeof(EnableRespondPairingData)] = o =>
         {
            _PairingSince = ((EnableRespondPairingData)o).Enable ? DateTime.UtcNow : DateTime.MaxValue;
            return Status.OK;
         };
         Writes[typeof(SendRfDeviceInitData)] = o =>
         {
            var s = (SendRfDeviceInitData)o;
            s.Result = _Request != null && _Request.Serial == s.Serial;
            if (s.Result)
               _Paired = s;
            return Status.OK;
         };
         Writes[typeof(AddRfDeviceData)] = o =>
         {
            var a = (AddRfDeviceData)o;
            if (_Paired == null || _Request.Serial != a.Serial)
               return Status.NotImplemented;
            // the radio device sends at the address and interval it was paired with
            Add(SAG_SaveDeviceType.RadioDevice, a.Serial, a.Description, "", _Paired.Address, false, _Paired.Interval, a.Points);
            _Request = null;
            _Paired = null;
            _NextRfSerial++;
            return Status.OK;
         };
      }

      internal static UdpDiscoveryAnswer NetAnswer(DeviceType type, uint serial, string ip)
      {
         return new UdpDiscoveryAnswer()
         {
            DeviceID = type,
            Serial = serial,
            IP = IPAddress.Parse(ip),
            MAC = new PhysicalAddress(new byte[] { 0x02, 0x52, (byte)(serial >> 24), (byte)(serial >> 16), (byte)(serial >> 8), (byte)serial }),
            Mask = IPAddress.Parse("255.255.255.0"),
         };
      }

      static List<MeasurePoint> Points(params MeasurePointType[] types)
      {
         return types.Select((t, i) => new MeasurePoint() { PointType = t, PointIndex = (byte)i }).ToList();
      }

      void Add(SAG_SaveDeviceType type, uint serial, string desc, string host, byte address, bool slave, ushort interval, List<MeasurePoint> points)
      {
         var d = new Dev() { Id = _NextId++, Type = type, Serial = serial, Description = desc, Host = host, Address = address, Slave = slave, Interval = interval, ModbusStart = _NextModbus };
         _NextModbus += 5;
         foreach (MeasurePoint p in points)
         {
            d.Points.Add(new Point() { Id = _NextId++, Info = p, ModbusStart = _NextModbus });
            _NextModbus += (ushort)(Digital(p.PointType) ? 1 : 2);
         }
         _Devs.Add(d);
      }

      static bool Digital(MeasurePointType t)
      {
         return t == MeasurePointType.TURBO_DIN || t == MeasurePointType.TURBO_DOUT;
      }

      static DateTime LastUpdate(Dev d)
      {
         long step = d.Interval * TimeSpan.TicksPerSecond;
         DateTime now = DateTime.UtcNow;
         return new DateTime(now.Ticks - now.Ticks % step, DateTimeKind.Utc);
      }

      DeviceInfoData Info(byte index)
      {
         if (index >= _Devs.Count)
            return null;
         Dev d = _Devs[index];
         return new DeviceInfoData()
         {
            DeviceIndex = index, Id = d.Id, Serial = d.Serial, Description = d.Description, Address = d.Address, Host = d.Host, Slave = d.Slave,
            Interval = d.Interval, Type = d.Type, LastUpdate = LastUpdate(d), ModbusStartAddress = d.ModbusStart, MeasurePointCount = (byte)d.Points.Count,
         };
      }

      /// <summary> the value of a point at its device's last update: slow waves, digital points toggle each interval </summary>
      MeasurePointInfoData PointInfo(MeasurePointInfoData r)
      {
         Dev d = _Devs.FirstOrDefault(x => x.Id == r.DeviceId);
         if (d == null || r.MeasurePointIndex >= d.Points.Count)
            return null;
         Point p = d.Points[r.MeasurePointIndex];
         double s = (LastUpdate(d) - new DateTime(2000, 1, 1)).TotalSeconds + p.Id * 97;
         float value = Digital(p.Info.PointType) ? (long)(s / d.Interval) % 2
            : p.Info.PointType == MeasurePointType.RH ? (float)Math.Round(45 + 10 * Math.Sin(s * 2 * Math.PI / 900), 2)
            : (float)Math.Round(21 + 3 * Math.Sin(s * 2 * Math.PI / 600), 2);
         return new MeasurePointInfoData()
         {
            DeviceId = d.Id, MeasurePointIndex = r.MeasurePointIndex, Id = p.Id, PointType = p.Info.PointType, ProbeIndex = p.Info.ProbeIndex,
            PointIndex = p.Info.PointIndex, LastValue = value, ModbusStartAddress = p.ModbusStart,
         };
      }

      /// <summary>
      /// Devices of the asked type that are not in the list yet: two wired sensors on the gateway's
      /// bus; for AC3000 types one device at host/address (DirectIP: at host, address 1), two
      /// (address and the next) in a network range search, slaves in the single slave modes; for
      /// other types one device at host/address. Radio devices are paired, not searched.
      /// </summary>
      SearchDeviceData Search(SearchDeviceData r)
      {
         bool ac3000 = r.DeviceType == SAG_SaveDeviceType.AC3000 || r.DeviceType == SAG_SaveDeviceType.AC3000_USBAdapter;
         int count = r.DeviceType == SAG_SaveDeviceType.Wired || (ac3000 && r.AC3000SearchMode == SAG_AC3000SearchMode.ByNetworkRange) ? 2 : 1;
         if (r.DeviceType == SAG_SaveDeviceType.Undefined || r.DeviceType == SAG_SaveDeviceType.RadioDevice)
            count = 0;
         byte first = r.DeviceType == SAG_SaveDeviceType.Wired || (ac3000 && r.AC3000SearchMode == SAG_AC3000SearchMode.DirectIP) ? (byte)1 : r.Address;
         var types = ac3000 ? new[] { MeasurePointType.Temperature, MeasurePointType.RH, MeasurePointType.TURBO_DIN } : new[] { MeasurePointType.Temperature, MeasurePointType.RH };
         r.Results = Enumerable.Range(0, count).Select(i => new _SAGData.SearchResult()
         {
            Type = r.DeviceType,
            Serial = Serial + 100 * (uint)r.DeviceType + (uint)(first + i),
            Description = r.DeviceType + " " + (first + i),
            Host = r.DeviceType == SAG_SaveDeviceType.Wired ? "" : r.Host,
            Address = (byte)(first + i),
            Slave = ac3000 && (r.AC3000SearchMode == SAG_AC3000SearchMode.SingleSlave || r.AC3000SearchMode == SAG_AC3000SearchMode.SingleSlaveAtAC3011),
            MeasurePoints = Points(types),
         }).Where(f => !_Devs.Any(d => d.Serial == f.Serial)).ToList();
         return r;
      }

      /// <summary> a radio device asks to be paired about a second after the pairing answer went on </summary>
      PollReceivedRfInitData Poll()
      {
         if (DateTime.UtcNow - _PairingSince < TimeSpan.FromSeconds(1))
            return new PollReceivedRfInitData();
         if (_Request == null)
            _Request = new RfInitRequestData() { Serial = _NextRfSerial, MeasurePoints = Points(MeasurePointType.Temperature, MeasurePointType.RH) };
         return new PollReceivedRfInitData() { Found = true, Data = _Request };
      }
   }
}
