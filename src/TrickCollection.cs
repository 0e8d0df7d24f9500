using System.Collections.Generic;
using System.IO;
using System.Xml;
using System.Xml.Serialization;

/// <summary>
/// XML root of one trick list (ground or air), holding a Trick element per trick in document
/// order.
/// </summary>
[XmlRoot("Tricks")]
public class TrickCollection
{
	public TrickCollection()
	{
		// Starts empty, so a missing trick file still gives a list to walk.
		TrickList = new List<TrickData>();
	}


	[XmlElement("Trick")]
	public List<TrickData> TrickList { get; set; }


	/// <summary>
	/// Returns a new collection and leaves this one unchanged, so callers must use the returned
	/// value.
	/// </summary>
	public TrickCollection DeserializeFromString( string fileContents )
	{
		XmlSerializer serializer = new XmlSerializer( typeof( TrickCollection ) );
		StringReader textReader = new StringReader( fileContents );
		XmlTextReader reader = new XmlTextReader( textReader );
		// With no resolver, external DTDs and entities referenced by the document are not fetched.
		reader.XmlResolver = null;

		TrickCollection tricks = ( TrickCollection )( serializer.Deserialize( reader ) );

		textReader.Close();
		reader.Close();

		return tricks;
	}
}


public class TrickData
{
	[XmlAttribute]
	public string Name { get; set; }


	[XmlAttribute]
	public int ID { get; set; }


	/// <summary>
	/// The swipe path, directions separated by single spaces, e.g. "S E N". Each one is E, SE, S,
	/// SW, W, NW, N or NE.
	/// </summary>
	[XmlElement("Directions")]
	public string Directions { get; set; }


	[XmlElement("Points")]
	public int Points { get; set; }


	/// <summary>
	/// Seconds the trick's animation takes.
	/// </summary>
	[XmlElement("Duration")]
	public float Duration { get; set; }


	/// <summary>
	/// The trick opens once this world and level are completed. World 0, level 10 is marked
	/// complete at the first start, so such a trick is open from a new game.
	/// </summary>
	[XmlElement("WorldReq")]
	public int WorldReq { get; set; }


	[XmlElement("LevelReq")]
	public int LevelReq { get; set; }
}
