// Stand-in for the device library wDevicePortable: the radio dongle and the devices paired with it.
using System;
using System.Collections.Concurrent;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Threading;
using System.Threading.Tasks;
using wDevicePortable.Driver;
using wDevicePortable.Driver.Enums;
using wDevicePortable.Driver.Measurement;
using wDevicePortable.PortDriver;
using wDevicePortable.Wireless.PortDriver;

namespace wDevicePortable.Wireless.Driver
{
   /// <summary>
   /// Runs a radio module on a channel with an own address and net id, keeps the paired devices
   /// (by serial) and the firmwares offered to devices in their boot loader.
   /// <para>
   /// Dongle link: RoModbusProtocoll frames over the dongle's serial port (115200 8N1). Frames of
   /// the PC have the request flag set, frames of the dongle have it clear. Numbers little-endian,
   /// rssi = signal strength in dBm as sbyte, object block = RoModbusProtocoll.PackObject.
   /// <code>
   /// function  from    data
   /// 120       PC      [1: channel][1: own address][1: net id], on Start and RestartWithOtherConfig;
   ///                   the dongle then passes on only what it hears on that channel and net id.
   ///                   No answer. Devices in their boot loader send on the module's ServiceChannel
   ///                   with net id 1.
   /// 121       dongle  [4: serial][1: rssi]: a device that is not paired asks to pair.
   /// 121       PC      [4: serial][1: address][1: interval in s]: the pairing answer, only while
   ///                   IsResponsingInitRequests; the device then broadcasts every interval on the
   ///                   dongle's channel and net id.
   /// 122       dongle  [4: serial][1: address][1: rssi][object block of MeasurementData]: a
   ///                   measurement broadcast; taken from paired serials only.
   /// 65, 66    PC      [4: serial][object block]: read, write a data object of the device.
   /// 65, 66    dongle  [4: serial][RoModbusProtocoll.PackAnswer data], with the request's sequence
   ///                   number; OK is the only success. No answer within 5 s is a failure.
   /// 123       dongle  [2: firmware id][2: part nr][1: rssi]: a device in its boot loader asks for
   ///                   the firmware infos (part 0) or part 1..n.
   /// 123       PC      [2: firmware id][2: part nr][content], only for a firmware AddFirmware took:
   ///                   part 0: the file's 6-byte header and [1: part length]; part i: the image
   ///                   bytes from (i - 1) * part length on, part length long (the last may be shorter).
   /// 124       dongle  [2: firmware id]: the device has all parts and runs the new firmware.
   /// </code>
   /// Firmware file: [2: firmware id][4: length of the image][image].
   /// </para>
   /// </summary>
   public class wRfDeviceController
   {
      public const byte FunctionConfig = 120;
      public const byte FunctionPair = 121;
      public const byte FunctionMeasurement = 122;
      public const byte FunctionFirmware = 123;
      public const byte FunctionFirmwareDone = 124;
      const int AnswerTimeout = 5000;
      const byte DefaultPartLength = 64;

      class Pending
      {
         public byte Function;
         public uint Serial;
         public object Data;
         public TaskCompletionSource<wRfDevice.CommandStatus> Done = new TaskCompletionSource<wRfDevice.CommandStatus>();
      }

      readonly object _Sync = new object();
      readonly AmbBase _Module;
      readonly Dictionary<FirmwareID, byte[]> _Firmwares = new Dictionary<FirmwareID, byte[]>();
      readonly Dictionary<byte, Pending> _Pending = new Dictionary<byte, Pending>();
      CancellationTokenSource _Reader;
      byte _Sequence;

      /// <summary>
      /// Part length per firmware when parts are sent to a device in its boot loader (64 when not set).
      /// </summary>
      public ConcurrentDictionary<FirmwareID, byte> _FirmwarePartLength = new ConcurrentDictionary<FirmwareID, byte>();

      public wRfDeviceController(AmbBase module, byte channel, byte address, byte netId)
      {
         _Module = module ?? throw new ArgumentNullException(nameof(module));
         Channel = channel;
         OwnAddress = address;
         NetId = netId;
         PairedDevices = new Dictionary<uint, wRfDevice>();
      }

      public event EventHandler<uint> DevicePaired;
      public event EventHandler<uint> DeviceUnPaired;
      public event EventHandler<RfEventArgs> FirmwareInfosRequested;
      public event EventHandler<RfEventArgs> FirmwarePackageRequested;
      /// <summary>
      /// A firmware part was sent: (part nr, number of parts).
      /// </summary>
      public event EventHandler<Tuple<int, int>> FirmwarePackageSent;
      public event EventHandler FirmwareUpdateDone;

      internal byte Channel { get; private set; }
      internal byte OwnAddress { get; private set; }
      internal byte NetId { get; private set; }

      /// <summary>
      /// Address (port name) of the radio module's port.
      /// </summary>
      public string ModulePort => _Module.PortAddress;

      /// <summary>
      /// While true, pairing requests of devices are answered with ResponseInitAddress and
      /// ResponseInitInterval (seconds).
      /// </summary>
      public bool IsResponsingInitRequests { get; set; }
      public byte ResponseInitAddress { get; set; }
      public byte ResponseInitInterval { get; set; }

      public Dictionary<uint, wRfDevice> PairedDevices { get; }

      #region Start and Stop
      /// <summary>
      /// Opens the radio module and listens to it; without a module the controller stays stopped.
      /// </summary>
      public void Start()
      {
         lock (_Sync)
         {
            if (_Reader != null || !_Module.Open())
               return;
            _Reader = new CancellationTokenSource();
            CancellationToken stop = _Reader.Token;
            new Thread(() => ReadLoop(stop)) { IsBackground = true, Name = "wRfDeviceController" }.Start();
         }
         SendConfig();
      }

      /// <summary>
      /// Closes the module; requests still waiting for an answer fail.
      /// </summary>
      public void Stop()
      {
         List<Pending> pending;
         lock (_Sync)
         {
            _Reader?.Cancel();
            _Reader = null;
            _Module.Close();
            pending = _Pending.Values.ToList();
            _Pending.Clear();
         }
         foreach (Pending p in pending)
            p.Done.TrySetResult(wRfDevice.CommandStatus.CRITICAL_ERROR);
      }

      /// <summary>
      /// Runs the module with another own address, channel and net id (e.g. on the service
      /// channel for firmware transfers).
      /// </summary>
      public void RestartWithOtherConfig(byte address, byte channel, byte netId)
      {
         lock (_Sync)
         {
            OwnAddress = address;
            Channel = channel;
            NetId = netId;
         }
         SendConfig();
      }

      public AmbBase GetAmberModule()
      {
         return _Module;
      }

      void SendConfig()
      {
         Send(FunctionConfig, NextSequence(), new[] { Channel, OwnAddress, NetId });
      }
      #endregion

      #region Paired devices
      public void AddSerialAsPairedDevice(uint serial)
      {
         lock (_Sync)
         {
            if (!PairedDevices.ContainsKey(serial))
               PairedDevices.Add(serial, new wRfDevice(serial, this));
         }
      }

      public void RemoveSerialFromPairedDevices(uint serial)
      {
         bool removed;
         lock (_Sync)
            removed = PairedDevices.Remove(serial);
         if (removed)
            DeviceUnPaired?.Invoke(this, serial);
      }

      void TakePairRequest(byte[] d)
      {
         if (!IsResponsingInitRequests)
            return;
         uint serial = BitConverter.ToUInt32(d, 0);
         byte address = ResponseInitAddress;
         Send(FunctionPair, NextSequence(), BitConverter.GetBytes(serial).Concat(new[] { address, ResponseInitInterval }).ToArray());

         wRfDevice dev;
         bool isNew;
         lock (_Sync)
         {
            isNew = !PairedDevices.TryGetValue(serial, out dev);
            if (isNew)
               PairedDevices.Add(serial, dev = new wRfDevice(serial, this));
            dev.Address = address;
         }
         if (isNew)
            DevicePaired?.Invoke(this, serial);
      }

      void TakeMeasurement(byte[] d)
      {
         wRfDevice dev;
         lock (_Sync)
         {
            if (!PairedDevices.TryGetValue(BitConverter.ToUInt32(d, 0), out dev))
               return;
         }
         var data = RoModbusProtocoll.UnpackObject(d, 6, d.Length - 6) as MeasurementData;
         if (data == null)
            return;
         dev.Address = d[4];
         dev.SetMeasurement(data, (sbyte)d[5]);
      }
      #endregion

      #region Data objects
      internal Task<wRfDevice.CommandStatus> ReadObject(wRfDevice device, object data)
      {
         return Request(RoModbusProtocoll.FunctionReadObject, device, data);
      }

      internal Task<wRfDevice.CommandStatus> WriteObject(wRfDevice device, object data)
      {
         return Request(RoModbusProtocoll.FunctionWriteObject, device, data);
      }

      /// <summary>
      /// Sends a read or write of data to the device; the task ends with the answer's status, or
      /// CRITICAL_ERROR when no answer comes in time.
      /// </summary>
      Task<wRfDevice.CommandStatus> Request(byte function, wRfDevice device, object data)
      {
         byte[] block;
         try
         {
            block = RoModbusProtocoll.PackObject(data);
         }
         catch (Exception)
         {
            // No data object (or none that serializes): nothing to send.
            return Task.FromResult(wRfDevice.CommandStatus.CRITICAL_ERROR);
         }
         var p = new Pending() { Function = function, Serial = device.Serial, Data = data };
         byte seq = NextSequence();
         lock (_Sync)
            _Pending[seq] = p;
         if (!Send(function, seq, BitConverter.GetBytes(device.Serial).Concat(block).ToArray()))
            p.Done.TrySetResult(wRfDevice.CommandStatus.CRITICAL_ERROR);
         Task.Delay(AnswerTimeout).ContinueWith(t => p.Done.TrySetResult(wRfDevice.CommandStatus.CRITICAL_ERROR));
         p.Done.Task.ContinueWith(t =>
         {
            lock (_Sync)
            {
               Pending q;
               if (_Pending.TryGetValue(seq, out q) && q == p)
                  _Pending.Remove(seq);
            }
         });
         return p.Done.Task;
      }

      void TakeAnswer(byte function, byte seq, byte[] d)
      {
         Pending p;
         lock (_Sync)
         {
            if (!_Pending.TryGetValue(seq, out p) || p.Function != function || p.Serial != BitConverter.ToUInt32(d, 0))
               return;
         }
         RoModbusProtocoll.Status status;
         object received;
         bool ok = RoModbusProtocoll.TryUnpackAnswer(d.Skip(4).ToArray(), out status, out received)
            && status == RoModbusProtocoll.Status.OK
            && (received == null || p.Data.GetType().IsInstanceOfType(received));
         if (ok && received != null)
            wBaseDevice.CopyInto(received, p.Data);
         p.Done.TrySetResult(ok ? wRfDevice.CommandStatus.OK : wRfDevice.CommandStatus.CRITICAL_ERROR);
      }
      #endregion

      #region Firmware
      /// <summary>
      /// Offers a firmware file (6-byte header, then the image) to devices that request fwId;
      /// false when its header does not name fwId and the image's length.
      /// </summary>
      public bool AddFirmware(FirmwareID fwId, byte[] firmware)
      {
         if (firmware.Length <= 6 || BitConverter.ToUInt16(firmware, 0) != (ushort)fwId || BitConverter.ToUInt32(firmware, 2) != firmware.Length - 6)
            return false;
         lock (_Sync)
            _Firmwares[fwId] = (byte[])firmware.Clone();
         return true;
      }

      public void ClearAllFirmwares()
      {
         lock (_Sync)
            _Firmwares.Clear();
      }

      void TakeFirmwareRequest(byte[] d)
      {
         var id = (FirmwareID)BitConverter.ToUInt16(d, 0);
         ushort part = BitConverter.ToUInt16(d, 2);
         var e = new RfEventArgs(id, part, (sbyte)d[4]);
         if (part == 0)
            FirmwareInfosRequested?.Invoke(this, e);
         else
            FirmwarePackageRequested?.Invoke(this, e);

         byte[] fw;
         lock (_Sync)
         {
            if (!_Firmwares.TryGetValue(id, out fw))
               return;
         }
         byte len;
         if (!_FirmwarePartLength.TryGetValue(id, out len))
            len = DefaultPartLength;
         int count = (fw.Length - 6 + len - 1) / len;
         if (part > count)
            return;
         IEnumerable<byte> content = part == 0
            ? fw.Take(6).Concat(new[] { len })
            : fw.Skip(6 + (part - 1) * len).Take(len);
         Send(FunctionFirmware, NextSequence(), d.Take(4).Concat(content).ToArray());
         if (part > 0)
            FirmwarePackageSent?.Invoke(this, Tuple.Create((int)part, count));
      }
      #endregion

      #region Dongle link
      byte NextSequence()
      {
         lock (_Sync)
            return unchecked(++_Sequence);
      }

      bool Send(byte function, byte seq, byte[] data)
      {
         using (var m = new MemoryStream())
         {
            new RoModbusProtocoll().WriteMessageToStream(true, function, seq, data, m);
            return _Module.Send(m.ToArray());
         }
      }

      /// <summary>
      /// Takes the dongle's frames until stop; bytes that are no frame are skipped. The port drops
      /// unread input when a frame is written, so a frame can lose its end: a frame start that has
      /// not completed after a second is skipped too.
      /// </summary>
      void ReadLoop(CancellationToken stop)
      {
         var rx = new List<byte>();
         int waitingSince = Environment.TickCount;
         while (!stop.IsCancellationRequested)
         {
            if (rx.Count > 0 && Ticks.TimedOut(waitingSince, 1000))
            {
               rx.RemoveAt(0);
               waitingSince = Environment.TickCount;
            }
            byte[] got;
            try
            {
               got = _Module.Receive();
            }
            catch (Exception)
            {
               got = new byte[0];
            }
            if (got.Length == 0 && rx.Count == 0)
            {
               Thread.Sleep(5);
               continue;
            }
            rx.AddRange(got);
            byte[] buf = rx.ToArray();
            int offset = 0, len;
            bool request;
            byte function, seq;
            byte[] data;
            while (true)
            {
               bool ok = RoModbusProtocoll.TryReadMessage(buf, offset, buf.Length - offset, out len, out request, out function, out seq, out data);
               if (len == 0)
                  break;
               offset += len;
               if (ok && !request && !stop.IsCancellationRequested)
                  Take(function, seq, data);
            }
            rx.RemoveRange(0, offset);
            if (offset > 0 || rx.Count == 0)
               waitingSince = Environment.TickCount;
            else if (got.Length == 0)
               Thread.Sleep(5);
         }
      }

      /// <summary>
      /// One frame of the dongle; a short frame or a failing event handler costs only this frame.
      /// </summary>
      void Take(byte function, byte seq, byte[] d)
      {
         try
         {
            switch (function)
            {
               case FunctionPair: TakePairRequest(d); break;
               case FunctionMeasurement: TakeMeasurement(d); break;
               case RoModbusProtocoll.FunctionReadObject:
               case RoModbusProtocoll.FunctionWriteObject: TakeAnswer(function, seq, d); break;
               case FunctionFirmware: TakeFirmwareRequest(d); break;
               case FunctionFirmwareDone: FirmwareUpdateDone?.Invoke(this, EventArgs.Empty); break;
            }
         }
         catch (Exception)
         {
         }
      }
      #endregion
   }
}
