/*
 * Maps the Worlds XML onto a list of worlds, each with its rewards and levels, using XmlSerializer
 * in both directions. DataManager passes it the Worlds text asset and reads levels back through
 * GetLevelByID.
 */
using UnityEngine;
using System.Xml;
using System.Xml.Serialization;
using System.Collections.Generic;
using System.IO;

[XmlRoot("Worlds")]
public class WorldsCollection
{
	public WorldsCollection()
	{
		WorldList = new List<WorldData>();
	}
	
	[XmlElement("WorldData")]
	public List<WorldData> WorldList { get; set; }
	
	/// <summary>
	/// Returns a new collection built from the text and leaves this instance unchanged; XmlResolver
	/// is null so the reader does not fetch external resources the document refers to.
	/// </summary>
	public WorldsCollection DeserializeFromString(string fileContents)
	{
		var serializer = new XmlSerializer(typeof(WorldsCollection));
		var stringReader = new StringReader(fileContents);
		var xmlReader = new XmlTextReader(stringReader);
		xmlReader.XmlResolver = null;
		
		var worlds = (WorldsCollection)serializer.Deserialize(xmlReader);
		
		stringReader.Close();
		xmlReader.Close();
		
		return worlds;
	}
	
	public static string SerializeToXML(WorldsCollection collection)
	{
		var serializer = new XmlSerializer(typeof(WorldsCollection));
		var stringWriter = new StringWriter();
		var xmlWriter = XmlWriter.Create(stringWriter);
		
		serializer.Serialize(xmlWriter, collection);
		
		string serializedString = stringWriter.ToString();
		
		stringWriter.Close();
		xmlWriter.Close();
		
		return serializedString;
	}
}

public class WorldData
{
	public WorldData()
	{
		Levels = new List<Level>();
	}
	
    [XmlAttribute]
    public string Name { get; set; }
	
	[XmlAttribute]
    public int ID { get; set; }
	
	[XmlElement("Rewards")]
    public WorldRewards Rewards { get; set; }
	
	[XmlElement("Level")]
    public List<Level> Levels { get; set; }
	
	/// <summary>
	/// Linear search that returns the first level with a matching ID, or null when none matches.
	/// </summary>
	public Level GetLevelByID( int id )
	{
		foreach ( Level l in Levels )
		{
			if ( l.ID == id )
			{
				return l;
			}
		}
		
		return null;
	}
}
