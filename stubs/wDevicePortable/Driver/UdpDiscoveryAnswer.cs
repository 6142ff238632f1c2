// Stand-in for the device library wDevicePortable: a device's answer to the UDP discovery.
using System;
using wDevicePortable.Driver.Enums;
using wDevicePortable.Model;

namespace wDevicePortable.Driver
{
   /// <summary>
   /// Network settings of a device as its discovery answer carries them. The 26 data bytes of the
   /// answer (function 101) and of the write request (function 103) have the same layout:
   /// <code>
   /// offset  size  content
   ///  0      1     DeviceID (DeviceType)
   ///  1      4     Serial, little-endian
   ///  5      4     IP
   ///  9      6     MAC
   /// 15      4     Mask
   /// 19      4     Gateway
   /// 23      1     DHCP (1 = on)
   /// 24      2     reserved, 0
   /// </code>
   /// A device takes a write request only when Serial and MAC are its own.
   /// </summary>
   public class UdpDiscoveryAnswer
   {
      public const int DataLength = 26;

      public DeviceType DeviceID { get; set; }
      public uint Serial { get; set; }
      public IPAddress IP { get; set; } = IPAddress.Any;
      public PhysicalAddress MAC { get; set; } = PhysicalAddress.None;
      public IPAddress Mask { get; set; } = IPAddress.Any;
      public IPAddress Gateway { get; set; } = IPAddress.Any;
      public bool DHCP { get; set; }

      /// <summary>
      /// Address of the PC interface on which the answer arrived.
      /// </summary>
      public IPAddress LocalInterfaceAddres { get; set; }

      public void DeserializeReadAnswer(byte[] answer)
      {
         if (answer == null)
            throw new ArgumentNullException(nameof(answer));
         if (answer.Length < DataLength)
            throw new ArgumentException("A discovery answer has " + DataLength + " bytes.", nameof(answer));
         DeviceID = (DeviceType)answer[0];
         Serial = (uint)(answer[1] | (answer[2] << 8) | (answer[3] << 16) | (answer[4] << 24));
         IP = new IPAddress(Slice(answer, 5, 4));
         MAC = new PhysicalAddress(Slice(answer, 9, 6));
         Mask = new IPAddress(Slice(answer, 15, 4));
         Gateway = new IPAddress(Slice(answer, 19, 4));
         DHCP = answer[23] != 0;
      }

      public byte[] SerializeWriteParameter()
      {
         byte[] b = new byte[DataLength];
         b[0] = (byte)DeviceID;
         b[1] = (byte)Serial;
         b[2] = (byte)(Serial >> 8);
         b[3] = (byte)(Serial >> 16);
         b[4] = (byte)(Serial >> 24);
         Put(b, 5, 4, IP?.GetAddressBytes());
         Put(b, 9, 6, MAC?.GetAddressBytes());
         Put(b, 15, 4, Mask?.GetAddressBytes());
         Put(b, 19, 4, Gateway?.GetAddressBytes());
         b[23] = (byte)(DHCP ? 1 : 0);
         return b;
      }

      static byte[] Slice(byte[] src, int offset, int count)
      {
         byte[] r = new byte[count];
         Array.Copy(src, offset, r, 0, count);
         return r;
      }

      static void Put(byte[] dst, int offset, int count, byte[] src)
      {
         if (src == null)
            return;
         Array.Copy(src, 0, dst, offset, Math.Min(count, src.Length));
      }
   }
}
