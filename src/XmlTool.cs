/*
 * Converts objects to and from XML strings with an XmlSerializer for type T.
 */
using System.IO;
using System.Xml;
using System.Xml.Serialization;

public class XmlTool
{
    // 序列化：将对象转换为 XML 字符串
    public static string ToXml<T>(T obj)
    {
        // A new serializer is built for each call.
        XmlSerializer serializer = new XmlSerializer(typeof(T));
        using (StringWriter writer = new StringWriter())
        {
            serializer.Serialize(writer, obj);
            return writer.ToString();
        }
    }

    // 反序列化：从 XML 字符串恢复对象
    public static T FromXml<T>(string xml)
    {
        XmlSerializer serializer = new XmlSerializer(typeof(T));
        using (StringReader reader = new StringReader(xml))
        using (XmlReader xmlReader = XmlReader.Create(reader, new XmlReaderSettings { DtdProcessing = DtdProcessing.Prohibit, XmlResolver = null }))
        {
            // The reader prohibits DTDs and has no resolver, so XML containing a DOCTYPE fails
            // instead of being loaded.
            return (T)serializer.Deserialize(xmlReader);
        }
    }
}
