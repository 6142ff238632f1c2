// Stand-in for the device library wDevicePortable: the frame format spoken with the devices.
using System;
using System.IO;
using System.Text;
using System.Threading;
using wDevicePortable.PlattformImplementations;

namespace wDevicePortable.PortDriver
{
   /// <summary>
   /// Frame (all numbers little-endian):
   /// <code>
   /// offset  size  content
   ///  0      1     start byte 0x02
   ///  1      1     function code
   ///  2      1     flags: bit 0 set = request (PC to device), clear = answer
   ///  3      1     sequence number; an answer repeats the number of its request
   ///  4      4     data length n
   ///  8      2     CRC-16/MODBUS (init 0xFFFF, polynomial 0xA001) of the data
   /// 10      1     reserved, 0
   /// 11      n     data
   /// </code>
   /// So a 26-byte discovery answer makes a 37-byte frame with its data at offset 11.
   /// Functions: 65 read a data object, 66 write a data object, 101 UDP discovery (empty request,
   /// answer = 26 bytes, see UdpDiscoveryAnswer), 103 write network settings (data = 26 bytes, no answer).
   /// For 65/66 the request data is an object block: [2: length of the type name][type name,
   /// UTF-8, full name of a wDevicePortable data class][the object's XML, deflate compressed];
   /// the answer data is [4: Status as int] followed by the object block of the device's copy of
   /// the object, or nothing when the status is not OK.
   /// </summary>
   public class RoModbusProtocoll
   {
      public enum Status
      {
         /// <summary>The link broke during the exchange (request not written, connection lost).</summary>
         Error = -1,
         OK = 0,
         Succeeded = OK,
         /// <summary>The device does not know the data object (or there is none).</summary>
         NotImplemented = 1,
         /// <summary>No answer in time, or the port could not be opened.</summary>
         TimeOut = 2,
         /// <summary>The device did not complete the write in time.</summary>
         WriteTimeout = 3,
         /// <summary>The device refused the write (e.g. write protected).</summary>
         WriteFailed = 4
      }

      public const byte FrameStart = 0x02;
      public const int HeaderLength = 11;
      public const byte FunctionReadObject = 65;
      public const byte FunctionWriteObject = 66;
      public const byte FunctionDiscover = 101;
      public const byte FunctionWriteNetworkSettings = 103;

      const int MaxDataLength = 64 * 1024 * 1024;
      static int _Sequence;

      /// <summary>
      /// Writes one frame; requests get the next sequence number of this process, answers 0.
      /// </summary>
      public void WriteMessageToStream(bool request, byte function, byte[] data, Stream target)
      {
         byte seq = request ? (byte)Interlocked.Increment(ref _Sequence) : (byte)0;
         WriteMessageToStream(request, function, seq, data, target);
      }

      public void WriteMessageToStream(bool request, byte function, byte sequence, byte[] data, Stream target)
      {
         if (data == null)
            data = new byte[0];
         byte[] header = new byte[HeaderLength];
         header[0] = FrameStart;
         header[1] = function;
         header[2] = (byte)(request ? 0x01 : 0x00);
         header[3] = sequence;
         WriteUInt32(header, 4, (uint)data.Length);
         ushort crc = Crc16(data, 0, data.Length);
         header[8] = (byte)crc;
         header[9] = (byte)(crc >> 8);
         header[10] = 0;
         target.Write(header, 0, header.Length);
         target.Write(data, 0, data.Length);
      }

      /// <summary>
      /// Looks for a frame at buffer[offset]. True: a complete, valid frame of frameLength bytes is
      /// there. False with frameLength 0: more bytes are needed. False with frameLength > 0: that
      /// many bytes are not a valid frame start and should be skipped.
      /// </summary>
      public static bool TryReadMessage(byte[] buffer, int offset, int count, out int frameLength,
         out bool request, out byte function, out byte sequence, out byte[] data)
      {
         frameLength = 0;
         request = false;
         function = 0;
         sequence = 0;
         data = null;
         if (count < 1)
            return false;
         if (buffer[offset] != FrameStart)
         {
            frameLength = 1;
            return false;
         }
         if (count < HeaderLength)
            return false;
         uint len = ReadUInt32(buffer, offset + 4);
         if (len > MaxDataLength)
         {
            frameLength = 1;
            return false;
         }
         if (count < HeaderLength + (int)len)
            return false;
         ushort crc = (ushort)(buffer[offset + 8] | (buffer[offset + 9] << 8));
         if (Crc16(buffer, offset + HeaderLength, (int)len) != crc)
         {
            frameLength = 1;
            return false;
         }
         function = buffer[offset + 1];
         request = (buffer[offset + 2] & 0x01) != 0;
         sequence = buffer[offset + 3];
         data = new byte[len];
         Array.Copy(buffer, offset + HeaderLength, data, 0, (int)len);
         frameLength = HeaderLength + (int)len;
         return true;
      }

      /// <summary>
      /// The object block of a data object: its type name and its compressed XML.
      /// </summary>
      public static byte[] PackObject(object data)
      {
         if (data == null)
            throw new ArgumentNullException(nameof(data));
         byte[] name = Encoding.UTF8.GetBytes(data.GetType().FullName);
         byte[] xml = OSImpl.XMLSerialization.XMLSerialize(true, data);
         byte[] block = new byte[2 + name.Length + xml.Length];
         block[0] = (byte)name.Length;
         block[1] = (byte)(name.Length >> 8);
         Array.Copy(name, 0, block, 2, name.Length);
         Array.Copy(xml, 0, block, 2 + name.Length, xml.Length);
         return block;
      }

      /// <summary>
      /// The data object of an object block; null when the block is malformed or names a type
      /// that is not a class of this library.
      /// </summary>
      public static object UnpackObject(byte[] block, int offset, int count)
      {
         try
         {
            if (block == null || count < 2)
               return null;
            int nameLen = block[offset] | (block[offset + 1] << 8);
            if (2 + nameLen > count)
               return null;
            string name = Encoding.UTF8.GetString(block, offset + 2, nameLen);
            Type t = typeof(RoModbusProtocoll).Assembly.GetType(name, false);
            if (t == null || !t.IsClass || t.IsAbstract)
               return null;
            byte[] xml = new byte[count - 2 - nameLen];
            Array.Copy(block, offset + 2 + nameLen, xml, 0, xml.Length);
            return OSImpl.XMLSerialization.XMLDeSerialize(true, xml, t);
         }
         catch (Exception)
         {
            return null;
         }
      }

      /// <summary>
      /// Answer data of functions 65/66: the status, then the object block when data is given.
      /// </summary>
      public static byte[] PackAnswer(Status status, object data)
      {
         byte[] block = data != null ? PackObject(data) : new byte[0];
         byte[] res = new byte[4 + block.Length];
         WriteUInt32(res, 0, unchecked((uint)(int)status));
         Array.Copy(block, 0, res, 4, block.Length);
         return res;
      }

      /// <summary>
      /// Splits answer data of functions 65/66; data is null when the answer carries no object
      /// (or one that cannot be read). False when the answer is too short.
      /// </summary>
      public static bool TryUnpackAnswer(byte[] answer, out Status status, out object data)
      {
         status = Status.Error;
         data = null;
         if (answer == null || answer.Length < 4)
            return false;
         status = (Status)unchecked((int)ReadUInt32(answer, 0));
         if (answer.Length > 4)
            data = UnpackObject(answer, 4, answer.Length - 4);
         return true;
      }

      internal static ushort Crc16(byte[] data, int offset, int count)
      {
         ushort crc = 0xFFFF;
         for (int i = offset; i < offset + count; i++)
         {
            crc ^= data[i];
            for (int b = 0; b < 8; b++)
            {
               if ((crc & 0x0001) != 0)
                  crc = (ushort)((crc >> 1) ^ 0xA001);
               else
                  crc >>= 1;
            }
         }
         return crc;
      }

      static void WriteUInt32(byte[] b, int offset, uint v)
      {
         b[offset] = (byte)v;
         b[offset + 1] = (byte)(v >> 8);
         b[offset + 2] = (byte)(v >> 16);
         b[offset + 3] = (byte)(v >> 24);
      }

      static uint ReadUInt32(byte[] b, int offset)
      {
         return (uint)(b[offset] | (b[offset + 1] << 8) | (b[offset + 2] << 16) | (b[offset + 3] << 24));
      }
   }
}
