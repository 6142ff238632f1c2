/*
 * Implements IXmlSerialization with XmlSerializer, with optional Deflate compression of the XML
 * bytes. Serializing writes indented XML into memory and then compresses it if asked.
 * Deserializing decompresses first, so both sides must use the same flag. XMLCloneObject makes a
 * copy through an uncompressed round trip.
 */
using System;
using System.IO;
using System.Xml;
using System.Xml.Serialization;
using wDevicePortable.PlattformImplementations;

namespace wDeviceWin
{
   class WinXMLSerialization : IXmlSerialization
   {
      public byte[] XMLSerialize(bool compress, object obj)
      {
         using (MemoryStream m = new MemoryStream())
         {
            // A null encoding makes XmlTextWriter write UTF-8. Closing the writer before ToArray
            // flushes its buffered output into the stream.
            using (XmlTextWriter writer = new XmlTextWriter(m, null))
            {

               writer.Formatting = Formatting.Indented;
               // The serializer is built for the runtime type of obj, so a null obj throws here.
               XmlSerializer xmlSerializer = new XmlSerializer(obj.GetType());

               xmlSerializer.Serialize(writer, obj);
               writer.Close();

               byte[] data = m.ToArray();

               if (compress)
                  data = Compress(data);

               return data;

            }
         }
      }

      public T XMLDeSerialize<T>(bool decompress , byte[] data) where T : class
      {
         return (T)XMLDeSerialize(decompress, data, typeof(T));

      }

     
      public object XMLDeSerialize(bool decompress, byte[] data, Type t)
      {
         if (decompress)
            data = Decompress(data);
         using (MemoryStream m = new MemoryStream(data))
         {
            using (XmlTextReader reader = new XmlTextReader(m))
            {
               // A null resolver keeps external entities and DTD references from being fetched
               // while reading.
               reader.XmlResolver = null;
               XmlSerializer serial = new XmlSerializer(t);
               return serial.Deserialize(reader);

            }
         }
      }

      public byte[] Compress(byte[] data)
      {
         using (MemoryStream output = new MemoryStream())
         {
            using (MemoryStream input = new MemoryStream(data))
            using (System.IO.Compression.DeflateStream dstream = new System.IO.Compression.DeflateStream(output, System.IO.Compression.CompressionMode.Compress))
            {
               input.CopyTo(dstream);
               // important: close the stream
               dstream.Close();
               // Closing the DeflateStream first writes its final block. ToArray still works
               // although the output stream was closed along with it.
               return output.ToArray();
            }
         }
      }

      public byte[] Decompress(byte[] data)
      {
         using (MemoryStream output = new MemoryStream())
         {
            using (MemoryStream ms = new MemoryStream(data))
            using (System.IO.Compression.DeflateStream dstream = new System.IO.Compression.DeflateStream(ms, System.IO.Compression.CompressionMode.Decompress))
            {
               dstream.CopyTo(output);
               // important: close the stream
               dstream.Close();
               return output.ToArray();
            }
         }
      }

      public T XMLCloneObject<T>(T src) where T : class
      {
         if (src == null)
            return null;
         // The copy holds only what XmlSerializer writes, such as public read-write members. A
         // null source returns null without serializing.
         return XMLDeSerialize<T>(false, XMLSerialize(false, src));

      }
   }
}
