/*
 * InitWindows puts new Windows implementations of file access, XML serialization and UDP discovery
 * into the static slots of OSImpl, replacing any already there.
 */
using wDevicePortable;
using wDevicePortable.PlattformImplementations;
using wDeviceWin.PortDrivers;

namespace wDeviceWin
{
   public static class OSInit
   {
      public static void InitWindows()
      {
         OSImpl.File = new WinFile();
         OSImpl.XMLSerialization = new WinXMLSerialization();
         OSImpl.UdpDiscovery = new WinUDPDiscovery();
      }
   }
}
