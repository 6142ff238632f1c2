// Stand-in for the device library wDevicePortable: a firmware request heard from a radio device.
using System;
using wDevicePortable.Driver.Enums;

namespace wDevicePortable.Wireless.Driver
{
   /// <summary>
   /// A device in its boot loader asked for firmware FirmwareId, part PartNr (0 = firmware infos).
   /// </summary>
   public class RfEventArgs : EventArgs
   {
      public RfEventArgs(FirmwareID firmwareId, ushort partNr, sbyte rssi)
      {
         FirmwareId = firmwareId;
         PartNr = partNr;
         RSSI = rssi;
      }

      public FirmwareID FirmwareId { get; }
      public ushort PartNr { get; }

      /// <summary>
      /// Signal strength of the request in dBm.
      /// </summary>
      public sbyte RSSI { get; }
   }
}
