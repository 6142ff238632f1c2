// Stand-in for the device library wDevicePortable: a wired or network device reached through one port.
using System;
using System.Collections.Generic;
using System.IO;
using System.Reflection;
using System.Xml.Serialization;
using wDevicePortable.Driver.Identify;
using wDevicePortable.PortDriver;

namespace wDevicePortable.Driver
{
   /// <summary>
   /// Reads and writes data objects of one device. Each call sends one request frame (see
   /// RoModbusProtocoll) and waits up to Timeout ms for the answer; an answer object is copied into
   /// the caller's object, so references to it stay valid.
   /// </summary>
   public class wBaseDevice
   {
      const int ReadChunk = 1024;

      readonly object _Sync = new object();
      PortBase _Port;
      byte _Sequence;

      public wBaseDevice(Type portType, string portAddress)
      {
         PortType = portType;
         PortAddress = portAddress;
         Timeout = 3000;
         Identify = new IdentifyData();
      }

      public Type PortType { get; }

      public string PortAddress { get; }

      /// <summary>
      /// Identify data read from the device or set by SetIdentify; FirmwareId UNDEFINED before.
      /// </summary>
      public IdentifyData Identify { get; private set; }

      /// <summary>
      /// Milliseconds to wait for an answer (and for each further part of a long answer).
      /// </summary>
      public int Timeout { get; set; }

      /// <summary>
      /// Uses known identify data (e.g. from a saved device) instead of asking the device.
      /// </summary>
      public void SetIdentify(IdentifyData identify)
      {
         Identify = identify ?? new IdentifyData();
      }

      public RoModbusProtocoll.Status ReadIdentify()
      {
         return Read(Identify);
      }

      /// <summary>
      /// Reads the device's variant of T; a null data is first created for the device's firmware.
      /// </summary>
      public RoModbusProtocoll.Status ReadSpecific<T>(ref T data) where T : class
      {
         if (data == null)
            data = CreateSpecific<T>() ?? CreatePlain<T>();
         if (data == null)
            return RoModbusProtocoll.Status.NotImplemented;
         return Read(data);
      }

      public T CreateSpecific<T>() where T : class
      {
         return FirmwareTable.CreateSpecific<T>(CurrentFirmware());
      }

      public Type GetSpecificType<T>()
      {
         return FirmwareTable.GetSpecificType<T>(CurrentFirmware());
      }

      public IEnumerable<Type> GetSupportedTypes()
      {
         return FirmwareTable.GetSupportedTypes(CurrentFirmware());
      }

      public RoModbusProtocoll.Status Read(object data)
      {
         return Exchange(RoModbusProtocoll.FunctionReadObject, data);
      }

      /// <summary>
      /// A FirmwareUpdateData goes as one write per part of its file.
      /// </summary>
      public RoModbusProtocoll.Status Write(object data)
      {
         var firmware = data as FirmwareUpdate.FirmwareUpdateData;
         if (firmware != null)
            return firmware.WriteParts(part => Exchange(RoModbusProtocoll.FunctionWriteObject, part));
         return Exchange(RoModbusProtocoll.FunctionWriteObject, data);
      }

      Enums.FirmwareID CurrentFirmware()
      {
         return Identify?.FirmwareId ?? Enums.FirmwareID.UNDEFINED;
      }

      static T CreatePlain<T>() where T : class
      {
         Type t = typeof(T);
         if (t.IsAbstract || t.IsInterface || t.GetConstructor(Type.EmptyTypes) == null)
            return null;
         return (T)Activator.CreateInstance(t);
      }

      RoModbusProtocoll.Status Exchange(byte function, object data)
      {
         if (data == null)
            return RoModbusProtocoll.Status.NotImplemented;

         byte[] request;
         try
         {
            request = RoModbusProtocoll.PackObject(data);
         }
         catch (Exception)
         {
            return RoModbusProtocoll.Status.NotImplemented;
         }

         lock (_Sync)
         {
            PortBase port;
            try
            {
               port = OpenPort();
            }
            catch (Exception)
            {
               port = null;
            }
            // Nothing was sent, so nothing can answer.
            if (port == null)
               return RoModbusProtocoll.Status.TimeOut;

            byte[] answer;
            try
            {
               byte seq = unchecked(++_Sequence);
               byte[] frame;
               using (var m = new MemoryStream())
               {
                  new RoModbusProtocoll().WriteMessageToStream(true, function, seq, request, m);
                  frame = m.ToArray();
               }
               if (port.Write(frame) != frame.Length)
               {
                  ClosePort();
                  return RoModbusProtocoll.Status.Error;
               }
               answer = ReceiveAnswer(port, function, seq);
            }
            catch (Exception)
            {
               ClosePort();
               return RoModbusProtocoll.Status.Error;
            }

            if (answer == null)
            {
               ClosePort();
               return RoModbusProtocoll.Status.TimeOut;
            }

            RoModbusProtocoll.Status status;
            object received;
            if (!RoModbusProtocoll.TryUnpackAnswer(answer, out status, out received))
               return RoModbusProtocoll.Status.Error;
            if (status == RoModbusProtocoll.Status.OK && received != null)
            {
               if (!data.GetType().IsInstanceOfType(received))
                  return RoModbusProtocoll.Status.Error;
               CopyInto(received, data);
            }
            return status;
         }
      }

      PortBase OpenPort()
      {
         if (_Port == null)
         {
            if (PortType == null)
               return null;
            _Port = (PortBase)Activator.CreateInstance(PortType, 0, PortAddress);
         }
         if (!_Port.IsOpen)
         {
            if (_Port.Open(Timeout) != Port.OpenResult.Success)
               return null;
            Port.AddUsedPort(_Port);
         }
         return _Port;
      }

      void ClosePort()
      {
         if (_Port == null)
            return;
         Port.RemoveUsedPort(_Port);
         try
         {
            _Port.Close();
         }
         catch (Exception)
         {
         }
      }

      /// <summary>
      /// Data of the first answer frame with this function and sequence number; null on timeout.
      /// Other frames and bytes that are no frame are skipped.
      /// </summary>
      byte[] ReceiveAnswer(PortBase port, byte function, byte seq)
      {
         int start = Environment.TickCount;
         byte[] header = new byte[RoModbusProtocoll.HeaderLength];
         while (true)
         {
            int left = Timeout - unchecked(Environment.TickCount - start);
            if (left <= 0)
               return null;
            if (!ReadExactly(port, header, 0, 1, left))
               return null;
            if (header[0] != RoModbusProtocoll.FrameStart)
               continue;

            left = Math.Max(Timeout - unchecked(Environment.TickCount - start), 1);
            if (!ReadExactly(port, header, 1, RoModbusProtocoll.HeaderLength - 1, left))
               return null;
            int len = header[4] | (header[5] << 8) | (header[6] << 16) | (header[7] << 24);
            if (len < 0 || len > 64 * 1024 * 1024)
               continue;

            byte[] frame = new byte[RoModbusProtocoll.HeaderLength + len];
            Array.Copy(header, frame, header.Length);
            for (int got = 0; got < len; )
            {
               int n = Math.Min(ReadChunk, len - got);
               if (!ReadExactly(port, frame, RoModbusProtocoll.HeaderLength + got, n, Timeout))
                  return null;
               got += n;
            }

            int frameLength;
            bool isRequest;
            byte fn, sq;
            byte[] data;
            if (RoModbusProtocoll.TryReadMessage(frame, 0, frame.Length, out frameLength, out isRequest, out fn, out sq, out data)
               && !isRequest && fn == function && sq == seq)
               return data;
         }
      }

      static bool ReadExactly(PortBase port, byte[] target, int offset, int count, int timeout)
      {
         int start = Environment.TickCount;
         while (count > 0)
         {
            int left = Math.Max(timeout - unchecked(Environment.TickCount - start), 1);
            byte[] buf = new byte[count];
            int n = port.Read(count, ref buf, left);
            if (n <= 0)
               return false;
            Array.Copy(buf, 0, target, offset, n);
            offset += n;
            count -= n;
            if (count > 0 && Ticks.TimedOut(start, timeout))
               return false;
         }
         return true;
      }

      /// <summary>
      /// Copies every public read/write property that takes part in the XML from src to dst.
      /// </summary>
      internal static void CopyInto(object src, object dst)
      {
         foreach (PropertyInfo p in dst.GetType().GetProperties(BindingFlags.Public | BindingFlags.Instance))
         {
            if (!p.CanRead || !p.CanWrite || p.GetSetMethod() == null || p.GetIndexParameters().Length > 0)
               continue;
            if (p.IsDefined(typeof(XmlIgnoreAttribute), true))
               continue;
            p.SetValue(dst, p.GetValue(src));
         }
      }
   }
}
