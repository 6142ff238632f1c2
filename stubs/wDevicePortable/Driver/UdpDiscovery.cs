// Stand-in for the device library wDevicePortable: entry point of the network search.
using System.Collections.Generic;
using wDevicePortable.PlattformImplementations;

namespace wDevicePortable.Driver
{
   public static class UdpDiscovery
   {
      /// <summary>
      /// Answers of all devices on all interfaces, through the platform's IUdpDiscovery; empty
      /// when no platform implementation is set.
      /// </summary>
      public static List<UdpDiscoveryAnswer> Discover()
      {
         return OSImpl.UdpDiscovery?.Discover() ?? new List<UdpDiscoveryAnswer>();
      }
   }
}
