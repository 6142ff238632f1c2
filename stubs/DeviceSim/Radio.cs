// Stand-in for the devices: the USB radio dongle and the radio loggers it hears.
using System;
using System.Collections.Concurrent;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Threading;
using wDevicePortable.Driver.Enums;
using wDevicePortable.Driver.FirmwareUpdate;
using wDevicePortable.Driver.RfUnpair;
using wDevicePortable.PortDriver;
using wDevicePortable.Wireless.Driver;
using Status = wDevicePortable.PortDriver.RoModbusProtocoll.Status;

namespace DeviceSim
{
   /// <summary>
   /// A radio device: a SimDevice for its data objects and its radio state. A device whose pair
   /// button is pressed asks to pair while it is not paired; in its boot loader it asks for firmware
   /// part by part instead of measuring.
   /// </summary>
   public class RfNode
   {
      public SimDevice Device;
      public FirmwareID Firmware;
      public bool PairButton;
      public bool Paired;
      public byte Address, Interval, Channel, NetId;
      public DateTime NextSend;

      public bool InBootLoader;
      /// <summary> part asked for next, the part length and image length from part 0, the image so far </summary>
      public ushort Part;
      public byte PartLength;
      public int ImageLength;
      public List<byte> Image = new List<byte>();

      public uint Serial => Device?.Serial ?? 0;

      /// <summary> signal strength in dBm, a little different per device and time </summary>
      public sbyte Rssi => (sbyte)(-55 - Serial % 20 - DateTime.UtcNow.Second % 5);

      public void StartBootLoader()
      {
         InBootLoader = true;
         Part = 0;
         Image.Clear();
         // The device restarts into its boot loader before it asks.
         NextSend = DateTime.UtcNow.AddSeconds(1);
      }
   }

   /// <summary>
   /// The AMB8665 dongle on the device end of a pseudo terminal, speaking the dongle link that
   /// wRfDeviceController documents. It passes on what devices send on the channel and net id it
   /// was configured with (function 120): unpaired devices ask to pair on the service channel with
   /// net id 123 (one device every two seconds, in turn), paired ones broadcast on the channel and
   /// net id they paired on, devices in their boot loader ask for firmware on the service channel
   /// with net id 1.
   /// </summary>
   public class RadioDongle
   {
      const byte ServiceChannel = 0x82, PairNetId = 123, BootNetId = 1;
      readonly List<RfNode> _Nodes = new List<RfNode>();
      // Frames the dongle sends on its own; dropped when nobody reads the terminal for long.
      readonly BlockingCollection<byte[]> _Out = new BlockingCollection<byte[]>(256);
      byte _Channel, _NetId;
      int _NextPair;
      DateTime _PairAt;

      public RadioDongle(string path, IEnumerable<RfNode> nodes)
      {
         _Nodes.AddRange(nodes);
         foreach (RfNode n in _Nodes.Where(n => n.Device != null))
         {
            n.Device.Writes[typeof(RfUnpairData)] = o => { n.Paired = false; return Status.OK; };
            n.Device.Writes[typeof(FirmwareUpdateData_Rf_Init)] = o => { n.StartBootLoader(); return Status.OK; };
         }
         var input = new FileStream(path, FileMode.Open, FileAccess.Read, FileShare.ReadWrite, 1);
         var output = new FileStream(path, FileMode.Open, FileAccess.Write, FileShare.ReadWrite, 1);
         Link.Start(() =>
         {
            try
            {
               Link.Serve(input, output, Handle);
            }
            catch (Exception)
            {
               // the terminal pair went away
            }
         });
         Link.Start(() =>
         {
            foreach (byte[] frame in _Out.GetConsumingEnumerable())
               lock (output)
               {
                  output.Write(frame, 0, frame.Length);
                  output.Flush();
               }
         });
         Link.Start(() =>
         {
            while (true)
            {
               lock (this)
                  Tick(DateTime.UtcNow);
               Thread.Sleep(100);
            }
         });
      }

      /// <summary> a device stuck in its boot loader: it asks for firmware and never pairs </summary>
      public static RfNode StuckInBootLoader(FirmwareID firmware)
      {
         var n = new RfNode() { Firmware = firmware };
         n.StartBootLoader();
         return n;
      }

      public static RfNode Logger(uint serial)
      {
         return new RfNode() { Device = SimDevice.RfLogger(serial), Firmware = FirmwareID.RfMiniLogger, PairButton = true };
      }

      bool Hears(byte channel, byte netId)
      {
         return _Channel == channel && _NetId == netId;
      }

      void Tick(DateTime now)
      {
         var waiting = _Nodes.Where(n => n.PairButton && !n.Paired && !n.InBootLoader).ToList();
         if (now >= _PairAt && waiting.Count > 0)
         {
            _PairAt = now.AddSeconds(2);
            RfNode n = waiting[_NextPair++ % waiting.Count];
            if (Hears(ServiceChannel, PairNetId))
               Send(wRfDeviceController.FunctionPair, BitConverter.GetBytes(n.Serial).Concat(new[] { (byte)n.Rssi }));
         }
         foreach (RfNode n in _Nodes.Where(n => now >= n.NextSend))
         {
            if (n.InBootLoader)
            {
               n.NextSend = now.AddMilliseconds(500);
               if (Hears(ServiceChannel, BootNetId))
                  AskPart(n);
            }
            else if (n.Paired)
            {
               n.NextSend = now.AddSeconds(n.Interval);
               if (Hears(n.Channel, n.NetId))
                  Send(wRfDeviceController.FunctionMeasurement, BitConverter.GetBytes(n.Serial).Concat(new[] { n.Address, (byte)n.Rssi })
                     .Concat(RoModbusProtocoll.PackObject(n.Device.Measure(now))));
            }
         }
      }

      void AskPart(RfNode n)
      {
         Send(wRfDeviceController.FunctionFirmware, BitConverter.GetBytes((ushort)n.Firmware).Concat(BitConverter.GetBytes(n.Part)).Concat(new[] { (byte)n.Rssi }));
      }

      /// <summary>
      /// A frame of the PC: configuration, a pairing answer, a firmware part, or a read or write
      /// for a paired device (answered by it when the dongle hears it).
      /// </summary>
      byte[] Handle(byte function, byte[] d)
      {
         lock (this)
         {
            switch (function)
            {
               case wRfDeviceController.FunctionConfig:
                  _Channel = d[0];
                  _NetId = d[2];
                  return null;
               case wRfDeviceController.FunctionPair:
                  RfNode p = Node(BitConverter.ToUInt32(d, 0));
                  if (p != null && p.PairButton && !p.Paired && Hears(ServiceChannel, PairNetId))
                  {
                     p.Paired = true;
                     p.Address = d[4];
                     p.Interval = Math.Max(d[5], (byte)1);
                     p.Channel = _Channel;
                     p.NetId = _NetId;
                     p.NextSend = DateTime.UtcNow;
                  }
                  return null;
               case wRfDeviceController.FunctionFirmware:
                  if (Hears(ServiceChannel, BootNetId))
                     foreach (RfNode n in _Nodes.Where(n => n.InBootLoader && (ushort)n.Firmware == BitConverter.ToUInt16(d, 0) && n.Part == BitConverter.ToUInt16(d, 2)))
                        TakePart(n, d.Skip(4).ToArray());
                  return null;
               case RoModbusProtocoll.FunctionReadObject:
               case RoModbusProtocoll.FunctionWriteObject:
                  RfNode r = Node(BitConverter.ToUInt32(d, 0));
                  if (r == null || !r.Paired || r.InBootLoader || !Hears(r.Channel, r.NetId))
                     return null;
                  return d.Take(4).Concat(r.Device.Handle(function, d.Skip(4).ToArray())).ToArray();
            }
            return null;
         }
      }

      RfNode Node(uint serial)
      {
         return _Nodes.FirstOrDefault(n => n.Device != null && n.Serial == serial);
      }

      /// <summary>
      /// Part 0 is the file header and the part length, parts 1..n the image; with the last part
      /// the device reports done and runs the new firmware.
      /// </summary>
      void TakePart(RfNode n, byte[] content)
      {
         if (n.Part == 0)
         {
            n.ImageLength = BitConverter.ToInt32(content, 2);
            n.PartLength = content[6];
         }
         else
            n.Image.AddRange(content);
         n.Part++;
         if (n.Image.Count < n.ImageLength)
         {
            AskPart(n);
            n.NextSend = DateTime.UtcNow.AddMilliseconds(500);
            return;
         }
         Send(wRfDeviceController.FunctionFirmwareDone, BitConverter.GetBytes((ushort)n.Firmware));
         n.InBootLoader = false;
         n.NextSend = DateTime.UtcNow.AddSeconds(1);
      }

      void Send(byte function, IEnumerable<byte> data)
      {
         using (var m = new MemoryStream())
         {
            new RoModbusProtocoll().WriteMessageToStream(false, function, 0, data.ToArray(), m);
            _Out.TryAdd(m.ToArray());
         }
      }
   }
}
