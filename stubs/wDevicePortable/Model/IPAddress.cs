// Stand-in for the device library wDevicePortable: platform-neutral IP address.
using System;
using System.Globalization;
using System.Linq;

namespace wDevicePortable.Model
{
   /// <summary>
   /// An IPv4 (4 bytes) or IPv6 (16 bytes) address; immutable.
   /// </summary>
   public class IPAddress
   {
      readonly byte[] _Bytes;

      public static readonly IPAddress Any = new IPAddress(new byte[] { 0, 0, 0, 0 });

      public IPAddress(byte[] address)
      {
         if (address == null)
            throw new ArgumentNullException(nameof(address));
         if (address.Length != 4 && address.Length != 16)
            throw new ArgumentException("An address has 4 or 16 bytes.", nameof(address));
         _Bytes = (byte[])address.Clone();
      }

      public byte[] GetAddressBytes()
      {
         return (byte[])_Bytes.Clone();
      }

      /// <summary>
      /// Parses the dotted IPv4 form "a.b.c.d".
      /// </summary>
      public static IPAddress Parse(string s)
      {
         if (s == null)
            throw new ArgumentNullException(nameof(s));
         string[] parts = s.Trim().Split('.');
         if (parts.Length != 4)
            throw new FormatException("An IPv4 address has four dotted parts: " + s);
         var b = new byte[4];
         for (int i = 0; i < 4; i++)
         {
            if (!byte.TryParse(parts[i], NumberStyles.None, CultureInfo.InvariantCulture, out b[i]))
               throw new FormatException("Invalid IPv4 address: " + s);
         }
         return new IPAddress(b);
      }

      /// <summary>
      /// Dotted form for IPv4, colon-separated hex groups for IPv6.
      /// </summary>
      public override string ToString()
      {
         if (_Bytes.Length == 4)
            return string.Join(".", _Bytes.Select(b => b.ToString(CultureInfo.InvariantCulture)));
         return string.Join(":", Enumerable.Range(0, 8).Select(i => ((_Bytes[2 * i] << 8) | _Bytes[2 * i + 1]).ToString("x", CultureInfo.InvariantCulture)));
      }

      public override bool Equals(object obj)
      {
         var other = obj as IPAddress;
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
