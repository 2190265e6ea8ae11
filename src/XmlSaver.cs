/*
 * Turns an object into an XML string and back with an XmlSerializer built for the given type, and
 * moves such strings to and from a file as UTF-8. The string and file steps are separate calls:
 * saving is serialize then CreateXML, and loading is LoadXML then deserialize.
 */
using System;
using System.IO;
using System.Text;
using System.Xml.Serialization;

/// <summary>
/// Writes and reads GameDataManager's save file as XML, with the framework's XmlSerializer.
/// </summary>
public class XmlSaver
{
    public string SerializeObject(object pObject, Type type)
    {
        XmlSerializer xs = new XmlSerializer(type);
        using (StringWriter writer = new StringWriter())
        {
            xs.Serialize(writer, pObject);
            return writer.ToString();
        }
    }

    public object DeserializeObject(string pXmlizedString, Type type)
    {
        XmlSerializer xs = new XmlSerializer(type);
        using (StringReader reader = new StringReader(pXmlizedString))
        {
            return xs.Deserialize(reader);
        }
    }

    public void CreateXML(string fileName, string thisData)
    {
        // Replaces any existing file.
        File.WriteAllText(fileName, thisData, Encoding.UTF8);
    }

    public string LoadXML(string fileName)
    {
        return File.ReadAllText(fileName, Encoding.UTF8);
    }

    public bool hasFile(string fileName)
    {
        return File.Exists(fileName);
    }
}
