// Stand-in for the device library wDevicePortable: the platform implementations, filled by wDeviceWin.OSInit.
namespace wDevicePortable.PlattformImplementations
{
   public static class OSImpl
   {
      public static IFile File { get; set; }

      public static IXmlSerialization XMLSerialization { get; set; }

      public static IUdpDiscovery UdpDiscovery { get; set; }

      /// <summary>
      /// Deep copy through an XML round trip (null gives null).
      /// </summary>
      public static T XMLCloneObject<T>(this T src) where T : class
      {
         return XMLSerialization.XMLCloneObject(src);
      }
   }
}
