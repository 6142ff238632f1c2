using System;
using System.IO.Ports;
using wDevicePortable.PortDriver;

namespace wDeviceWin.PortDrivers
{
   /// <summary>
   /// Serial port driver; _Port is null while closed, and every operation checks for that.
   /// </summary>
   public class RS232 : PortBase
   {
      string   _Address;
      SerialPort _Port;

      public override string Address
      {
         get { return _Address; }
      }

      public override bool IsOpen
      {
         get
         {
            if (_Port == null)
               return false;
            else
               return _Port.IsOpen;
         }
      }

      public RS232(int hnd, string address)
         : base(hnd)
      {
         _Address = address;
      }

      public override Port.OpenResult Open(int maxWait)
      {
         try
         {
            // Opens at 19200 baud, 8N1; SetConfig can change this afterwards.
            _Port = new SerialPort(_Address, 19200, Parity.None, 8, StopBits.One);

            _Port.Open();
            if (_Port.IsOpen)
               return Port.OpenResult.Success;
            else
               return Port.OpenResult.PortProblem;
         }
         catch
         {
            // All open failures, such as a busy or missing port, are reported as PortProblem.
            return Port.OpenResult.PortProblem;
         }
      }

      public override void Close()
      {
         InternalClose();
      }

      /// <summary>
      /// The forced flag is ignored; closing always behaves the same.
      /// </summary>
      public override void Close(bool forced)
      {
         //Never forced is better
         InternalClose();
      }

      /// <summary>
      /// After this _Port is null, so IsOpen is false and Read or Write return -1 until Open is
      /// called again.
      /// </summary>
      protected void InternalClose()
      {
         if (_Port == null)
            return;
         _Port.Close();
         _Port.Dispose();
         _Port = null;
      }

      public override void SetConfig(string config)
      {
         // Does nothing while the port is closed, so call it after Open.
         if (_Port == null)
            return;
         //Config   Meaning
         //n or e   No parity bits or even parity
         //7        7 bits
         //1 or 2   1 or 2 stop bits

         //RTS --> echtes RTS am Port setzen => Automatischer Fallback auf Soft-CTS/RTS im Serial Device

         string[] sCfg = config.Split(new char[] { ',' });

         _Port.BaudRate = StringHelper.TryParseIntDef(sCfg[0], _Port.BaudRate);

         // Handshake resets on every call, so RTS stays on only if the string lists it again.
         _Port.Handshake = Handshake.None;

         foreach (string s in sCfg)
         {
            if (s == "n") _Port.Parity = Parity.None;
            if (s == "e") _Port.Parity = Parity.Even;
            if (s == "o") _Port.Parity = Parity.Odd;
            if (s == "7") _Port.DataBits = 7;
            if (s == "8") _Port.DataBits = 8;
            if (s == "1") _Port.StopBits = StopBits.One;
            if (s == "2") _Port.StopBits = StopBits.Two;
            if (s == "RTS") _Port.Handshake = Handshake.RequestToSend;
            // DTR is switched on only; no token turns it back off.
            if (s == "DTR") _Port.DtrEnable = true;
         }
      }
      public override int Write(byte[] data)
      {
         if (_Port == null)
            return -1;
         if (!_Port.IsOpen)
            return -1;

         // Leftover input is dropped so a following Read only sees the answer to this write.
         while (_Port.BytesToRead > 0)
         {
            _Port.DiscardInBuffer();
         }

         if (_Port.Handshake == Handshake.RequestToSend || _Port.Handshake == Handshake.RequestToSendXOnXOff)
         {
            //Wenn RTS Handshake aktiv ist, wird die Timeout Zeit um die Sendezeit + Handshake overhead verlängert....
            //bits per char: start + Anz Datenbits + stop 
            int overhead_ms = (int)Math.Ceiling(((data.Length * (_Port.DataBits + (int)_Port.StopBits + 1)) / (float)_Port.BaudRate) * 1100.0f);
            _Port.WriteTimeout = overhead_ms; //ca 10% Overhead für RTS/CTS einrechnen....
         }
         else
            _Port.WriteTimeout = -1;


         _Port.Write(data, 0, data.Length);
         return data.Length;
      }

      /// <summary>
      /// Returns -1 when fewer than length bytes arrive within timeout ms; no partial data is
      /// returned.
      /// </summary>
      public override int Read(int length, ref byte[] data, int timeout)
      {
         if (_Port == null)
            return -1;
         if (!_Port.IsOpen)
            return -1;

         int time = Environment.TickCount;

         // Polls every millisecond until enough bytes are buffered or the time runs out.
         while (_Port.BytesToRead < length && !Ticks.TimedOut(time, timeout))
         {
            System.Threading.Thread.Sleep(1);
         }

         if (_Port.BytesToRead >= length)
         {
            _Port.ReadTimeout = timeout;
            return _Port.Read(data, 0, length);
         }

         return -1;
      }

      /// <summary>
      /// Waits up to timeout ms for the first byte, then returns all buffered bytes; returns an
      /// empty array, never null.
      /// </summary>
      public override byte[] ReadAvailable(int timeout)
      {
         if (_Port == null)
            return new byte[0];
         if (!_Port.IsOpen)
            return new byte[0];

         int time = Environment.TickCount;

         while (_Port.BytesToRead < 1 && !Ticks.TimedOut(time, timeout))
         {
            System.Threading.Thread.Sleep(1);
         }

         if (_Port.BytesToRead >= 1)
         {
            byte[] res = new byte[_Port.BytesToRead];
            _Port.Read(res, 0, res.Length);
            return res;
         }

         return new byte[0];
      }


      public static string[] GetRS232Ports()
      {
         return System.IO.Ports.SerialPort.GetPortNames();

      }



      /// <summary>
      /// Linux only: returns the single /dev/ttyUSB* path if exactly one USB device reports a
      /// matching product name, otherwise null.
      /// </summary>
      public static string GetExactlyOneAmb8665DongleLinuxBeaglebord()
      {
         /*
          
root@beaglebone:~# dmesg | grep tty
[    7.370380] systemd[1]: Created slice system-serial\x2dgetty.slice.
[    8.565588] ECU Version 1.13 wDevice Lib Version 21
[    8.566059] ECU Version 1.13RMS Driver Mod Version 6
[    8.569557] usbcore: registered new interface driver usbserial
[    8.569651] usbcore: registered new interface driver usbserial_generic
[    8.569702] usbserial: USB Serial support registered for generic
[    9.194792] usbcore: registered new interface driver pl2303
[    9.194887] USB Serial support registered for pl2303
[    9.195087] pl2303 1-1:1.0: pl2303 converter detected
[    9.660097] usb 1-1: pl2303 converter now attached to ttyUSB0

root@beaglebone:~# ls /dev/ttyUSB0 -l
crw-rw---- 1 root dialout 188, 0 Nov 18 11:36 /dev/ttyUSB0

root@beaglebone:~# ls /sys/bus/usb/devices
1-0:1.0  1-1  1-1:1.0  usb1

root@beaglebone:~# ls /sys/bus/usb/devices -l
total 0
lrwxrwxrwx 1 root root 0 Dec 25  1970 1-0:1.0 -> ../../../devices/platform/ocp/47400000.usb/usb1/1-0:1.0
lrwxrwxrwx 1 root root 0 Dec 25  1970 1-1 -> ../../../devices/platform/ocp/47400000.usb/usb1/1-1
lrwxrwxrwx 1 root root 0 Dec 25  1970 1-1:1.0 -> ../../../devices/platform/ocp/47400000.usb/usb1/1-1/1-1:1.0
lrwxrwxrwx 1 root root 0 Dec 25  1970 usb1 -> ../../../devices/platform/ocp/47400000.usb/usb1

root@beaglebone:~# ls /sys/bus/usb/devices/1-1 -l
total 0
-r--r--r-- 1 root root   4096 Dec 25  1970 avoid_reset_quirk
-r--r--r-- 1 root root   4096 Dec 25  1970 bConfigurationValue
-rw-r--r-- 1 root root   4096 Dec 25  1970 bMaxPacketSize0
-r--r--r-- 1 root root   4096 Dec 25  1970 bNumConfigurations
-r--r--r-- 1 root root   4096 Dec 25  1970 bNumInterfaces
-r--r--r-- 1 root root   4096 Dec 25  1970 bcdDevice
-r--r--r-- 1 root root   4096 Dec 25  1970 bDeviceClass
-r--r--r-- 1 root root   4096 Dec 25  1970 bDeviceProtocol
-r--r--r-- 1 root root   4096 Dec 25  1970 bDeviceSubClass
-r--r--r-- 1 root root   4096 Dec 25  1970 bos_descriptors
-r--r--r-- 1 root root   4096 Nov 26 13:25 busnum
-r--r--r-- 1 root root   4096 Nov 26 13:25 configuration
-r--r--r-- 1 root root   4096 Nov 26 13:25 devnum
-rw-r--r-- 1 root root   4096 Nov 26 13:25 devpath
-r--r--r-- 1 root root   4096 Dec 25  1970 fw_revision
-r--r--r-- 1 root root   4096 Dec 25  1970 idProduct
-r--r--r-- 1 root root   4096 Dec 25  1970 idVendor
-r--r--r-- 1 root root   4096 Nov 26 13:25 ltm_capable
-r--r--r-- 1 root root   4096 Dec 25  1970 manufacturer
-r--r--r-- 1 root root   4096 Dec 25  1970 maxchild
-rw-r--r-- 1 root root   4096 Dec 25  1970 ep_00/bInterval
-rw-r--r-- 1 root root   4096 Dec 25  1970 ep_00/direction
-rw-r--r-- 1 root root   4096 Dec 25  1970 ep_00/bLength
-rw-r--r-- 1 root root   4096 Dec 25  1970 ep_00/bEndpointAddress
-rw-r--r-- 1 root root   4096 Dec 25  1970 ep_00/bmAttributes
-rw-r--r-- 1 root root   4096 Dec 25  1970 ep_00/wMaxPacketSize
-rw-r--r-- 1 root root   4096 Dec 25  1970 ep_00/bDescriptorType
-rw-r--r-- 1 root root   4096 Dec 25  1970 ep_81/bInterval
-rw-r--r-- 1 root root   4096 Dec 25  1970 ep_81/direction
-rw-r--r-- 1 root root   4096 Dec 25  1970 ep_81/bLength
-rw-r--r-- 1 root root   4096 Dec 25  1970 ep_81/bEndpointAddress
-rw-r--r-- 1 root root   4096 Dec 25  1970 ep_81/bmAttributes
-rw-r--r-- 1 root root   4096 Dec 25  1970 ep_81/wMaxPacketSize
-rw-r--r-- 1 root root   4096 Dec 25  1970 ep_81/bDescriptorType
-r--r--r-- 1 root root   4096 Dec 25  1970 maxchild
-rw-r--r-- 1 root root   4096 Dec 25  1970 power/active_duration
-rw-r--r-- 1 root root   4096 Dec 25  1970 power/connected_duration
-rw-r--r-- 1 root root   4096 Dec 25  1970 power/level
-rw-r--r-- 1 root root   4096 Dec 25  1970 power/persist
-rw-r--r-- 1 root root   4096 Dec 25  1970 power/usb2_hardware_lpm
-r--r--r-- 1 root root   4096 Dec 25  1970 power/autosuspend
-rw-r--r-- 1 root root   4096 Dec 25  1970 power/control
-r--r--r-- 1 root root   4096 Dec 25  1970 product
-r--r--r-- 1 root root   4096 Dec 25  1970 quirks
-r--r--r-- 1 root root   4096 Nov 26 13:25 removable
-r--r--r-- 1 root root   4096 Dec 25  1970 rx_lanes
-r--r--r-- 1 root root   4096 Dec 25  1970 speed
-r--r--r-- 1 root root   4096 Dec 25  1970 tx_lanes
-r--r--r-- 1 root root   4096 Dec 25  1970 urbnum
-r--r--r-- 1 root root   4096 Dec 25  1970 usb2_hardware_lpm_besl

root@beaglebone:~# cat  /sys/bus/usb/devices/1-1/product
AMB8665-RO1
root@beaglebone:~#

          */

         string[] ttyUSB = System.IO.Directory.GetFiles("/dev", "ttyUSB*");

         //So beschreibt cat /proc/devices/* die Gerätetypen:
         //188 homeplug
         //188 ttyUSB
         //269 mapper/control

         if (ttyUSB.Length == 1)
         {
            // The "?-?" pattern matches only top-level device entries such as 1-1, not interfaces
            // such as 1-1:1.0.
            var usbdevices = System.IO.Directory.GetDirectories("/sys/bus/usb/devices", "?-?");
            //Es gibt nur 1 ttyUSB -> Dieses jetzt auf Amb holen 

            int gefunden = 0;

            foreach (var usbdev in usbdevices)
            {
               var f = System.IO.Path.Combine(usbdev, "product");
               if (System.IO.File.Exists(f))
               {
                  f = System.IO.File.ReadAllText(f).Trim();
                  if (f.StartsWith("AMB8665-RO1"))
                     gefunden++;
                  if (f.StartsWith("AMB9665-RO1"))
                     gefunden++;
               }
            }

            // Both zero matches and several matches give null, so the port is never picked when it
            // is unclear.
            if (gefunden == 1)
               return ttyUSB[0];
         }

         return null;

      }

      /// <summary>
      /// Returns the product string of the last USB device that is an AMB8665 or AMB9665 dongle, or
      /// "" unless exactly one ttyUSB exists.
      /// </summary>
      public static string GetAmbDongleTypeLinux()
      {
         string ret = "";
         string[] ttyUSB = System.IO.Directory.GetFiles("/dev", "ttyUSB*");

         if (ttyUSB.Length == 1)
         {
            var usbdevices = System.IO.Directory.GetDirectories("/sys/bus/usb/devices", "?-?");
            //Es gibt nur 1 ttyUSB -> Dieses jetzt auf Amb holen 

            foreach (var usbdev in usbdevices)
            {
               var f = System.IO.Path.Combine(usbdev, "product");
               if (System.IO.File.Exists(f))
               {
                  f = System.IO.File.ReadAllText(f).Trim();
                  if (f.StartsWith("AMB8665-RO1") || f.StartsWith("AMB9665-RO1"))
                     ret = f;
               }
            }
            return ret;
         }

         return "";

      }
   }
}
