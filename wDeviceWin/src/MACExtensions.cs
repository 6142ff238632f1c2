/*
 * Converts MAC addresses between the System.Net.NetworkInformation and wDevicePortable.Model
 * PhysicalAddress types by copying their address bytes. A null input becomes the None address of
 * the target type.
 */
using System.Net.NetworkInformation;


public static class MACExtensions
{
   public static PhysicalAddress WinMAC(this  wDevicePortable.Model.PhysicalAddress mac)
   {
      if (mac == null)
         return PhysicalAddress.None;
      return new PhysicalAddress(mac.GetAddressBytes());
   }

   public static wDevicePortable.Model.PhysicalAddress RMSMAC(this PhysicalAddress mac)
   {
      if (mac == null)
         return wDevicePortable.Model.PhysicalAddress.None;
      return new wDevicePortable.Model.PhysicalAddress(mac.GetAddressBytes());
   }

}
