/*
 * Turns objects into XmlSerializer text and back, and writes or reads that text as UTF-8 files
 * under Application.dataPath; the relative path is appended as is, so it needs its leading '/'.
 */
using System.IO;
using System.Text;
using System.Xml.Serialization;
using UnityEngine;

/// <summary>
/// XmlSerializer text of the stage list, and its file under Application.dataPath (paths like
/// "/StageData/stage.xml").
/// </summary>
public static class XMLSupport
{
	public static string SerializeXml(object obj)
	{
		using (StringWriter writer = new StringWriter())
		{
			new XmlSerializer(obj.GetType()).Serialize(writer, obj);
			return writer.ToString();
		}
	}

	public static T DeserializeXml<T>(string xml)
	{
		using (StringReader reader = new StringReader(xml))
		{
			return (T)new XmlSerializer(typeof(T)).Deserialize(reader);
		}
	}

	public static void CreateXML(string relPath, string xml)
	{
		string path = Application.dataPath + relPath;
		// CreateDirectory makes any missing folders on the path and does nothing for existing
		// ones, so a new folder does not stop the write.
		Directory.CreateDirectory(System.IO.Path.GetDirectoryName(path));
		File.WriteAllText(path, xml, Encoding.UTF8);
	}

	public static string LoadXML(string relPath)
	{
		return File.ReadAllText(Application.dataPath + relPath, Encoding.UTF8);
	}
}
