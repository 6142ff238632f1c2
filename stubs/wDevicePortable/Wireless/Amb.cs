// Stand-in for the device library wDevicePortable: the Amber radio modules in the USB dongles.
using System;
using wDevicePortable.PortDriver;

namespace wDevicePortable.Wireless.PortDriver
{
   /// <summary>
   /// A radio module reached through a port driver (the dongle's USB serial port).
   /// </summary>
   public abstract class AmbBase
   {
      readonly object _Sync = new object();
      PortBase _Port;

      protected AmbBase(Type portType, string port)
      {
         PortType = portType;
         PortAddress = port;
      }

      /// <summary>
      /// Radio channel on which devices in their boot loader ask for firmware.
      /// </summary>
      public abstract byte ServiceChannel { get; }

      internal Type PortType { get; }

      internal string PortAddress { get; }

      internal bool IsOpen
      {
         get
         {
            lock (_Sync)
               return _Port != null && _Port.IsOpen;
         }
      }

      /// <summary>
      /// Opens the dongle's port at 115200 baud, 8N1; false when that fails.
      /// </summary>
      internal bool Open()
      {
         lock (_Sync)
         {
            try
            {
               if (_Port == null)
                  _Port = (PortBase)Activator.CreateInstance(PortType, wDevicePortable.PortDriver.Port.NextHandle(), PortAddress);
               if (!_Port.IsOpen)
               {
                  if (_Port.Open(1000) != wDevicePortable.PortDriver.Port.OpenResult.Success)
                     return false;
                  _Port.SetConfig("115200,n,8,1");
                  wDevicePortable.PortDriver.Port.AddUsedPort(_Port);
               }
               return true;
            }
            catch (Exception)
            {
               return false;
            }
         }
      }

      internal void Close()
      {
         lock (_Sync)
         {
            if (_Port == null)
               return;
            wDevicePortable.PortDriver.Port.RemoveUsedPort(_Port);
            try
            {
               _Port.Close(true);
            }
            catch (Exception)
            {
            }
         }
      }
   }

   /// <summary>
   /// 868 MHz module (AMB8665 dongle).
   /// </summary>
   public class Amb8626 : AmbBase
   {
      public Amb8626(Type portType, string port)
         : base(portType, port)
      {
      }

      public override byte ServiceChannel => 0x8C;
   }

   /// <summary>
   /// 915 MHz module (AMB9665 dongle).
   /// </summary>
   public class Amb9625 : AmbBase
   {
      public Amb9625(Type portType, string port)
         : base(portType, port)
      {
      }

      public override byte ServiceChannel => 0x3C;
   }

   public enum Amb8626Channel
   {
   }
}
