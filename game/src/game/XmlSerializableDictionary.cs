/*
 * WriteXml turns each pair into attribute text with Convert.ToString, and ReadXml turns that text
 * back with Convert.ChangeType. Both use invariant culture, so a file reads the same whatever the
 * machine's culture.
 */
using System;
using System.Collections.Generic;
using System.Globalization;
using System.Xml;
using System.Xml.Schema;
using System.Xml.Serialization;

namespace game
{
    // A Dictionary that XmlSerializer writes and reads: one <item key="..." value="..."/> per entry,
    // keys and values as invariant-culture text (the profiles keep strings and numbers).
    public class XmlSerializableDictionary<TKey, TValue> : Dictionary<TKey, TValue>, IXmlSerializable
    {
        public XmlSchema GetSchema()
        {
            return null;
        }

        public void ReadXml(XmlReader reader)
        {
            // This is read before ReadStartElement moves on, because an empty wrapper has no end
            // tag for ReadEndElement to consume.
            bool isEmpty = reader.IsEmptyElement;
            reader.ReadStartElement();
            if (isEmpty)
                return;
            while (reader.MoveToContent() == XmlNodeType.Element)
            {
                // The indexer is used rather than Add, so a repeated key keeps its last value
                // instead of throwing.
                this[Parse<TKey>(reader.GetAttribute("key"))] = Parse<TValue>(reader.GetAttribute("value"));
                // Skip passes the whole item, children included, and stops at its next sibling or
                // the wrapper's end tag.
                reader.Skip();
            }
            reader.ReadEndElement();
        }

        public void WriteXml(XmlWriter writer)
        {
            foreach (KeyValuePair<TKey, TValue> pair in this)
            {
                writer.WriteStartElement("item");
                writer.WriteAttributeString("key", Convert.ToString(pair.Key, CultureInfo.InvariantCulture));
                writer.WriteAttributeString("value", Convert.ToString(pair.Value, CultureInfo.InvariantCulture));
                writer.WriteEndElement();
            }
        }

        private static T Parse<T>(string text)
        {
            return (T)Convert.ChangeType(text, typeof(T), CultureInfo.InvariantCulture);
        }
    }
}
