/*
 * Holds SocialPost entries read from a "Social" XML root and finds them by ID through a map from
 * ID to list index. The map is built lazily on the first lookup, and XmlSerializer converts whole
 * collections to and from strings.
 */
using UnityEngine;
using System.Collections.Generic;
using System.IO;
using System.Xml;
using System.Xml.Serialization;

/* XML element containing all the social post data */
[XmlRoot("Social")]
public class SocialPostCollection
{
	[XmlElement("SocialPost")]
	public List<SocialPost> SocialPostList{get;set;}
	
	/* Dictionary for faster reference to data */
	Dictionary<string,int> m_SocialKey;

	public SocialPostCollection ()
	{
		SocialPostList = new List<SocialPost>();
		
		//Initialie the dictionary
		m_SocialKey = new Dictionary<string,int>();
	}
	
	public SocialPost GetPostInfo(string ID)
	{
		// The keys are built only while the map is still empty, so the first lookup after the list
		// is filled indexes every post.
		if(m_SocialKey.Count == 0 && SocialPostList.Count > 0)
		{
			InitializeKeys();
		}
		
		int index;
		if(!m_SocialKey.TryGetValue(ID,out index))
		{
			return null;
		}
		
		return SocialPostList[index];
	}
	
	void InitializeKeys()
	{
		for(int i = 0; i < SocialPostList.Count; i++)
		{
			// Dictionary.Add throws on a duplicate or null ID.
			m_SocialKey.Add(SocialPostList[i].ID,i);
		}
	}
	
	/* XML methods */
		/* Deserialize a string into data */
	public SocialPostCollection DeserializeFromString(string fileContents)
	{
		XmlSerializer serializer = new XmlSerializer(typeof(SocialPostCollection));
		StringReader textReader = new StringReader(fileContents);
		XmlTextReader reader = new XmlTextReader(textReader);
		// With no resolver, external entities and DTDs referenced by the XML are not fetched.
		reader.XmlResolver = null;
		
		// Returns a new collection and leaves this instance unchanged; its key map starts empty.
		SocialPostCollection list = (SocialPostCollection)serializer.Deserialize(reader);
		
		textReader.Close();
		reader.Close();
		return list;
	}
	
	/* Serialize data into a string */
	public static string SerializeToXML(SocialPostCollection collection)
	{
		XmlSerializer serializer = new XmlSerializer(typeof(SocialPostCollection));
		StringWriter textWriter = new StringWriter();
		XmlWriter xmlWriter = XmlWriter.Create(textWriter);
		
		serializer.Serialize(xmlWriter,collection);
		
		string fileContents = textWriter.ToString();
		
		textWriter.Close();
		xmlWriter.Close();
		return fileContents;
	}
}
