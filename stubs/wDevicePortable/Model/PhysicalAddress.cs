// Stand-in for the device library wDevicePortable: platform-neutral MAC address.
using System;
using System.Linq;

namespace wDevicePortable.Model
{
   /// <summary>
   /// A hardware (MAC) address; immutable. None has no bytes.
   /// </summary>
   public class PhysicalAddress
   {
      readonly byte[] _Bytes;

      public static readonly PhysicalAddress None = new PhysicalAddress(new byte[0]);

      public PhysicalAddress(byte[] address)
      {
         if (address == null)
            throw new ArgumentNullException(nameof(address));
         _Bytes = (byte[])address.Clone();
      }

      public byte[] GetAddressBytes()
      {
         return (byte[])_Bytes.Clone();
      }

      /// <summary>
      /// Upper-case hex bytes joined by '-', e.g. "00-11-22-AA-BB-CC"; empty for None.
      /// </summary>
      public override string ToString()
      {
         return string.Join("-", _Bytes.Select(b => b.ToString("X2")));
      }

      public override bool Equals(object obj)
      {
         var other = obj as PhysicalAddress;
         return other != null && _Bytes.SequenceEqual(other._Bytes);
      }

      public override int GetHashCode()
      {
         int h = 17;
         foreach (byte b in _Bytes)
            h = h * 31 + b;
         return h;
      }
   }
}
