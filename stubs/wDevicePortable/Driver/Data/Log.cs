// Stand-in for the device library wDevicePortable: logged measurement data.
using System;
using System.Collections.Generic;
using System.Globalization;
using System.Xml;
using System.Xml.Schema;
using System.Xml.Serialization;
using wDevicePortable.Driver.Enums;

namespace wDevicePortable.Driver.Log
{
   public interface ILogData_Base
   {
      List<LogDataEntry> Data { get; set; }
   }

   /// <summary>
   /// Request the entries between From and To (UTC); the answer fills Data.
   /// </summary>
   public class LogData : ILogData_Base
   {
      public DateTime From { get; set; }
      public DateTime To { get; set; }
      public List<LogDataEntry> Data { get; set; } = new List<LogDataEntry>();
   }

   /// <summary>
   /// One logged instant: per value type the values of all its channels. Its XML is written by
   /// hand because XmlSerializer cannot handle a dictionary:
   /// &lt;Timestamp&gt;…&lt;/Timestamp&gt;&lt;Values Type="2"&gt;&lt;V&gt;45.2&lt;/V&gt;…&lt;/Values&gt;…
   /// (Type is the MeasurePointType as number; a name is accepted too).
   /// </summary>
   public class LogDataEntry : IXmlSerializable
   {
      public DateTime Timestamp { get; set; }
      public Dictionary<MeasurePointType, List<float>> MeasureValues { get; set; } = new Dictionary<MeasurePointType, List<float>>();

      XmlSchema IXmlSerializable.GetSchema()
      {
         return null;
      }

      void IXmlSerializable.ReadXml(XmlReader reader)
      {
         MeasureValues = new Dictionary<MeasurePointType, List<float>>();
         reader.MoveToContent();
         bool empty = reader.IsEmptyElement;
         reader.ReadStartElement();
         if (empty)
            return;
         while (reader.MoveToContent() == XmlNodeType.Element)
         {
            if (reader.LocalName == "Timestamp")
            {
               Timestamp = XmlConvert.ToDateTime(reader.ReadElementContentAsString(), XmlDateTimeSerializationMode.RoundtripKind);
            }
            else if (reader.LocalName == "Values")
            {
               var type = (MeasurePointType)Enum.Parse(typeof(MeasurePointType), reader.GetAttribute("Type"));
               var values = new List<float>();
               bool emptyValues = reader.IsEmptyElement;
               reader.ReadStartElement();
               if (!emptyValues)
               {
                  while (reader.MoveToContent() == XmlNodeType.Element)
                  {
                     if (reader.LocalName == "V")
                        values.Add(XmlConvert.ToSingle(reader.ReadElementContentAsString()));
                     else
                        reader.Skip();
                  }
                  reader.ReadEndElement();
               }
               MeasureValues[type] = values;
            }
            else
            {
               reader.Skip();
            }
         }
         reader.ReadEndElement();
      }

      void IXmlSerializable.WriteXml(XmlWriter writer)
      {
         writer.WriteElementString("Timestamp", XmlConvert.ToString(Timestamp, XmlDateTimeSerializationMode.RoundtripKind));
         if (MeasureValues == null)
            return;
         foreach (var kvp in MeasureValues)
         {
            writer.WriteStartElement("Values");
            writer.WriteAttributeString("Type", ((byte)kvp.Key).ToString(CultureInfo.InvariantCulture));
            if (kvp.Value != null)
            {
               foreach (float v in kvp.Value)
                  writer.WriteElementString("V", XmlConvert.ToString(v));
            }
            writer.WriteEndElement();
         }
      }
   }
}
