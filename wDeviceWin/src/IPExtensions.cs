/*
 * Converts IP addresses between the System.Net and wDevicePortable.Model types by copying their
 * address bytes. A null input becomes the Any address of the target type.
 */
using System.Net;


public static class IPExtensions
{
   public static IPAddress WinIP(this wDevicePortable.Model.IPAddress ip)
   {
      if (ip == null)
         return IPAddress.Any;
      return new System.Net.IPAddress(ip.GetAddressBytes());
   }

   public static wDevicePortable.Model.IPAddress RMSIP(this IPAddress ip)
   {
      if (ip == null)
         return wDevicePortable.Model.IPAddress.Any;
      return new wDevicePortable.Model.IPAddress(ip.GetAddressBytes());
   }
}
