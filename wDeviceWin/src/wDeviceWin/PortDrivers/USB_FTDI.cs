using System;
using System.Linq;

namespace wDeviceWin.PortDrivers
{
   /// <summary>
   /// FTDI USB-serial dongles; on Linux they are /dev/ttyUSB* serial ports, found by the USB product name.
   /// </summary>
   public class USB_FTDI : RS232
   {
      public USB_FTDI(int hnd, string address)
         : base(hnd, address)
      {
      }

      public static string[] GetPortNames()
      {
         try
         {
            return System.IO.Directory.GetFiles("/dev", "ttyUSB*").OrderBy(p => p).ToArray();
         }
         catch
         {
            return new string[0];
         }
      }

      /// <summary>
      /// The single dongle port when exactly one AMB8665 radio dongle is attached, otherwise null.
      /// </summary>
      public static string GetExactlyOneAmb8665Dongle()
      {
         return GetExactlyOneDongle("AMB8665");
      }

      /// <summary>
      /// The single dongle port when exactly one AMB9665 radio dongle is attached, otherwise null.
      /// </summary>
      public static string GetExactlyOneAmb9665Dongle()
      {
         return GetExactlyOneDongle("AMB9665");
      }

      public static string GetFirstAmberRfDongle()
      {
         return GetExactlyOneAmb8665Dongle() ?? GetExactlyOneAmb9665Dongle();
      }

      static string GetExactlyOneDongle(string product)
      {
         try
         {
            string port = GetExactlyOneAmb8665DongleLinuxBeaglebord();
            if (port != null && GetAmbDongleTypeLinux().StartsWith(product))
               return port;
         }
         catch
         {
            // no /dev or /sys/bus/usb: no dongle
         }
         return null;
      }
   }
}
