// Stand-in for the device library wDevicePortable: pairing radio devices with the standalone gateway.
using System.Collections.Generic;
using wDevicePortable.Driver.SAG;

namespace wDevicePortable.Driver.RfInit
{
   /// <summary>
   /// A pairing request the gateway received from a radio device.
   /// </summary>
   public class RfInitRequestData
   {
      public uint Serial { get; set; }

      /// <summary>
      /// The measure points the radio device offers.
      /// </summary>
      public List<_SAGData.SearchResult.MeasurePoint> MeasurePoints { get; set; } = new List<_SAGData.SearchResult.MeasurePoint>();
   }

   /// <summary>
   /// Let the gateway answer pairing requests (Enable) or not.
   /// </summary>
   public class EnableRespondPairingData
   {
      public bool Enable { get; set; }
   }

   /// <summary>
   /// Ask the gateway for a received pairing request; Found tells whether Data holds one.
   /// </summary>
   public class PollReceivedRfInitData
   {
      public bool Found { get; set; }
      public RfInitRequestData Data { get; set; }
   }

   /// <summary>
   /// Pair the radio device Serial with address and interval (seconds); Result tells whether it
   /// accepted.
   /// </summary>
   public class SendRfDeviceInitData
   {
      public uint Serial { get; set; }
      public byte Address { get; set; }
      public ushort Interval { get; set; }
      public bool Result { get; set; }
   }

   /// <summary>
   /// Add a paired radio device with the chosen measure points to the gateway's device list.
   /// </summary>
   public class AddRfDeviceData
   {
      public uint Serial { get; set; }
      public string Description { get; set; }
      public byte RfAddress { get; set; }
      public ushort Interval { get; set; }
      public List<_SAGData.SearchResult.MeasurePoint> Points { get; set; } = new List<_SAGData.SearchResult.MeasurePoint>();
   }
}
