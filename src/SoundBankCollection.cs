using System.Collections.Generic;
using System.IO;
using System.Xml;
using System.Xml.Serialization;

/// <summary>
/// XML root of the sound banks. Each SoundBank maps one callout ID to one or more clips.
/// </summary>
[XmlRoot("SoundBanks")]
public class SoundBankCollection
{
	public SoundBankCollection()
	{
		BankList = new List<SoundBank>();
	}


	[XmlElement("SoundBank")]
	public List<SoundBank> BankList { get; set; }


	/// <summary>
	/// Returns a new collection and leaves this one unchanged.
	/// </summary>
	public SoundBankCollection DeserializeFromString( string fileContents )
	{
		XmlSerializer serializer = new XmlSerializer( typeof( SoundBankCollection ) );
		StringReader textReader = new StringReader( fileContents );
		XmlTextReader reader = new XmlTextReader( textReader );
		// External DTDs and entities are not fetched while reading the bundled XML.
		reader.XmlResolver = null;

		SoundBankCollection banks = ( SoundBankCollection )( serializer.Deserialize( reader ) );

		textReader.Close();
		reader.Close();

		return banks;
	}
}


public class SoundBank
{
	public SoundBank()
	{
		SoundClips = new List<SoundClip>();
	}


	[XmlAttribute]
	public string CalloutID { get; set; }


	/// <summary>
	/// Resources folder of the clips. The file name is appended as it is, so the path ends with
	/// its own '/'.
	/// </summary>
	[XmlAttribute]
	public string FolderPath { get; set; }


	[XmlElement("SoundClip")]
	public List<SoundClip> SoundClips { get; set; }
}


public class SoundClip
{
	/// <summary>
	/// Clip name without extension, as Resources.Load takes it.
	/// </summary>
	[XmlAttribute]
	public string FileName { get; set; }


	[XmlAttribute]
	public float DefaultVolume { get; set; }
}
