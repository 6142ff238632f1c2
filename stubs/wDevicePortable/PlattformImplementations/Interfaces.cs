// Stand-in for the device library wDevicePortable: the platform hooks that wDeviceWin implements.
using System;
using System.Collections.Generic;
using wDevicePortable.Driver;

namespace wDevicePortable.PlattformImplementations
{
   public interface IFile
   {
      byte[] ReadAllBytes(string file);
   }

   /// <summary>
   /// XML through XmlSerializer; with the compress flag the XML is raw-deflate compressed.
   /// </summary>
   public interface IXmlSerialization
   {
      byte[] XMLSerialize(bool compress, object obj);
      T XMLDeSerialize<T>(bool decompress, byte[] data) where T : class;
      object XMLDeSerialize(bool decompress, byte[] data, Type t);
      byte[] Compress(byte[] data);
      byte[] Decompress(byte[] data);
      T XMLCloneObject<T>(T src) where T : class;
   }

   /// <summary>
   /// UDP discovery of network devices (function 101) and writing their network settings (function 103).
   /// </summary>
   public interface IUdpDiscovery
   {
      List<UdpDiscoveryAnswer> Discover();
      void WriteConfig(UdpDiscoveryAnswer cfg);
   }
}
