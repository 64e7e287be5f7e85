/*
 * Adds XML read and write to a Dictionary, storing each entry as a Dictionary element holding a
 * Key and a Value element, each serialized by an XmlSerializer for its type. ReadXml and WriteXml
 * must keep the same element names and order for saved data to load back.
 */
using System.Collections.Generic;
using System.Xml;
using System.Xml.Serialization;


namespace PJLinkTEST4common
{
    public class SerializableDictionary<TKey, TValue>
    : Dictionary<TKey, TValue>, IXmlSerializable
    {
        /// <summary>
        /// XmlSchema is not used in serialization.
        /// </summary>
        public System.Xml.Schema.XmlSchema GetSchema()
        {
            return null;
        }

        /// <summary>
        /// Reads XML as dictionary.
        /// </summary>
        public void ReadXml(XmlReader reader)
        {
            // The wrapper's empty state is read before Read moves past it; an empty wrapper has no
            // end tag, so the method returns without calling ReadEndElement.
            bool wasEmpty = reader.IsEmptyElement;
            reader.Read();
            if (wasEmpty)
                return;

            XmlSerializer keySerializer = new XmlSerializer(typeof(TKey));
            XmlSerializer valueSerializer = new XmlSerializer(typeof(TValue));
            while (reader.NodeType != XmlNodeType.EndElement)
            {
                reader.ReadStartElement("Dictionary");
                reader.ReadStartElement("Key");
                TKey thekey = (TKey)keySerializer.Deserialize(reader);
                reader.ReadEndElement();
                reader.ReadStartElement("Value");
                TValue thevalue = (TValue)valueSerializer.Deserialize(reader);
                reader.ReadEndElement();
                reader.ReadEndElement();
                // Add throws on a key already present, including entries that were in the
                // dictionary before reading, since nothing is cleared first.
                this.Add(thekey, thevalue);
                // MoveToContent skips whitespace between entries so the loop test sees the next
                // element or the wrapper's end tag.
                reader.MoveToContent();
            }
            // Consumes the wrapper's end tag so the outer reader continues after this dictionary.
            reader.ReadEndElement();
        }

        /// <summary>
        /// Writes this instance of dictionary as XML.
        /// </summary>
        public void WriteXml(XmlWriter writer)
        {
            XmlSerializer keySerializer = new XmlSerializer(typeof(TKey));
            XmlSerializer valueSerializer = new XmlSerializer(typeof(TValue));
            // Only the entries are written; the enclosing element comes from the caller, and
            // ReadXml steps into and out of it.
            foreach (TKey key in this.Keys)
            {
                writer.WriteStartElement("Dictionary");
                writer.WriteStartElement("Key");
                keySerializer.Serialize(writer, key);
                writer.WriteEndElement();
                writer.WriteStartElement("Value");
                valueSerializer.Serialize(writer, this[key]);
                writer.WriteEndElement();
                writer.WriteEndElement();
            }
        }
    }
}
