// Stand-in for the device library wDevicePortable: the Amber radio modules in the USB dongles.
using System;
using System.Collections.Generic;
using wDevicePortable.PortDriver;

namespace wDevicePortable.Wireless.PortDriver
{
   /// <summary>
   /// A radio module reached through a port driver (the dongle's USB serial port).
   /// </summary>
   public abstract class AmbBase
   {
      readonly object _Sync = new object();
      readonly List<byte> _Received = new List<byte>();
      PortBase _Port;

      protected AmbBase(Type portType, string port)
      {
         PortType = portType;
         PortAddress = port;
      }

      /// <summary>
      /// Radio channel on which devices in their boot loader ask for firmware (with net id 1); it is
      /// the module's usual channel, so RestartWithOtherConfig(254, ServiceChannel, 123) is the
      /// usual setting again.
      /// </summary>
      public abstract byte ServiceChannel { get; }

      internal Type PortType { get; }

      internal string PortAddress { get; }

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
                  _Port = (PortBase)Activator.CreateInstance(PortType, 0, PortAddress);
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
            _Received.Clear();
            try
            {
               _Port.Close(true);
            }
            catch (Exception)
            {
            }
         }
      }

      /// <summary>
      /// The bytes that came from the dongle since the last call (empty when none or closed).
      /// </summary>
      internal byte[] Receive()
      {
         lock (_Sync)
         {
            Drain();
            byte[] res = _Received.ToArray();
            _Received.Clear();
            return res;
         }
      }

      /// <summary>
      /// Writes a frame to the dongle; false when the port is closed or the write fails.
      /// </summary>
      internal bool Send(byte[] frame)
      {
         lock (_Sync)
         {
            try
            {
               // The port driver drops unread input before it writes, so that input is kept first.
               Drain();
               return _Port != null && _Port.Write(frame) == frame.Length;
            }
            catch (Exception)
            {
               return false;
            }
         }
      }

      void Drain()
      {
         if (_Port != null && _Port.IsOpen)
            _Received.AddRange(_Port.ReadAvailable(0));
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

      public override byte ServiceChannel => 0x82;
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

      public override byte ServiceChannel => 0x1F;
   }

   public enum Amb8626Channel
   {
   }
}
