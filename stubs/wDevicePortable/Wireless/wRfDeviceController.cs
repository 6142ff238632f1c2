// Stand-in for the device library wDevicePortable: the radio dongle and the devices paired with it.
using System;
using System.Collections.Concurrent;
using System.Collections.Generic;
using System.Threading.Tasks;
using wDevicePortable.Driver.Enums;
using wDevicePortable.Wireless.PortDriver;

namespace wDevicePortable.Wireless.Driver
{
   /// <summary>
   /// Runs a radio module on a channel with an own address and net id, keeps the paired devices
   /// (by serial) and the firmwares offered to devices in their boot loader.
   /// </summary>
   public class wRfDeviceController
   {
      readonly object _Sync = new object();
      readonly AmbBase _Module;
      readonly Dictionary<FirmwareID, byte[]> _Firmwares = new Dictionary<FirmwareID, byte[]>();
      bool _Running;

      /// <summary>
      /// Part length per firmware when parts are sent to a device in its boot loader.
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

#pragma warning disable CS0067 // raised by the dongle link
      public event EventHandler<uint> DevicePaired;
      public event EventHandler<uint> DeviceUnPaired;
      public event EventHandler<RfEventArgs> FirmwareInfosRequested;
      public event EventHandler<RfEventArgs> FirmwarePackageRequested;
      public event EventHandler<Tuple<int, int>> FirmwarePackageSent;
      public event EventHandler FirmwareUpdateDone;
#pragma warning restore CS0067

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

      /// <summary>
      /// Opens the radio module; without a module the controller stays stopped.
      /// </summary>
      public void Start()
      {
         lock (_Sync)
            _Running = _Module.Open();
      }

      public void Stop()
      {
         lock (_Sync)
         {
            _Running = false;
            _Module.Close();
         }
      }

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
         lock (_Sync)
            PairedDevices.Remove(serial);
      }

      /// <summary>
      /// Offers a firmware image (6-byte header, then the parts) to devices that request fwId;
      /// false when the image is too short to hold a part.
      /// </summary>
      public bool AddFirmware(FirmwareID fwId, byte[] firmware)
      {
         if (firmware == null || firmware.Length <= 6)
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

      public AmbBase GetAmberModule()
      {
         return _Module;
      }

      /// <summary>
      /// Runs the module with another own address, channel and net id (e.g. on the service
      /// channel for firmware transfers); a running controller restarts.
      /// </summary>
      public void RestartWithOtherConfig(byte address, byte channel, byte netId)
      {
         lock (_Sync)
         {
            OwnAddress = address;
            Channel = channel;
            NetId = netId;
            if (_Running)
            {
               _Module.Close();
               _Running = _Module.Open();
            }
         }
      }

      /// <summary>
      /// The radio exchange with a device; this stand-in has no radio link yet, so every request
      /// fails.
      /// </summary>
      internal Task<wRfDevice.CommandStatus> ReadObject(wRfDevice device, object data)
      {
         return Task.FromResult(wRfDevice.CommandStatus.CRITICAL_ERROR);
      }

      internal Task<wRfDevice.CommandStatus> WriteObject(wRfDevice device, object data)
      {
         return Task.FromResult(wRfDevice.CommandStatus.CRITICAL_ERROR);
      }
   }
}
