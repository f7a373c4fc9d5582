using System.IO;
using System.Xml.Serialization;

/// <summary>
/// Turns an object into one XML string and back, so that it fits under a single PlayerPrefs key.
/// </summary>
public static class Helper
{
    public static string Serialize<T>(T toSerialize)
    {
        XmlSerializer xml = new XmlSerializer(typeof(T));
        StringWriter writer = new StringWriter();
        xml.Serialize(writer, toSerialize);
        return writer.ToString();
    }

    public static T Deserialize<T>(string toDeserialize)
    {
        XmlSerializer xml = new XmlSerializer(typeof(T));
        StringReader reader = new StringReader(toDeserialize);
        return (T)xml.Deserialize(reader);
    }
}
