/*
 * Maps a shop catalog of bikes and costumes to and from XML text with XmlSerializer, under a
 * ShopData root. Bike and Costume entries keep Name and ID as attributes and their multiplier and
 * cost as child elements. BikeData and CostumeData hold the lists and offer linear lookups by ID
 * or by name.
 */
using System.Collections.Generic;
using System.IO;
using System.Xml;
using System.Xml.Serialization;

[XmlRoot("ShopData")]
public class ShopCollection
{
    [XmlElement("Bikes")]
    public BikeData Bikes { get; set; }

    [XmlElement("Costumes")]
    public CostumeData Costumes { get; set; }


    /// <summary>
    /// Builds and returns a new instance from the text and leaves the instance it is called on
    /// unchanged. Setting XmlResolver to null stops the reader from resolving external entities or
    /// DTDs.
    /// </summary>
    public ShopCollection DeserializeFromString(string fileContents)
    {
        XmlSerializer serializer = new XmlSerializer( typeof( ShopCollection ) );
        StringReader stringReader = new System.IO.StringReader( fileContents );
        XmlTextReader xmlReader = new System.Xml.XmlTextReader( stringReader );
        xmlReader.XmlResolver = null;

        ShopCollection deserializedData = ( ShopCollection )( serializer.Deserialize( xmlReader ) );
        stringReader.Close();
        xmlReader.Close();

        return deserializedData;
    }


    /// <summary>
    /// Serializes into an in-memory StringWriter and returns its text as one string.
    /// </summary>
    public static string SerializeToXML( ShopCollection collection )
    {
        XmlSerializer serializer = new XmlSerializer( typeof( ShopCollection ) );
        StringWriter stringwriter = new System.IO.StringWriter();
        XmlWriter xmlWriter = XmlWriter.Create( stringwriter );

        serializer.Serialize( xmlWriter, collection );

        string serializedString = stringwriter.ToString();

        stringwriter.Close();
        xmlWriter.Close();

        return serializedString;
    }
}


public class BikeData
{
    public BikeData()
    {
        BikeList = new List<Bike>();
    }


    /// <summary>
    /// XmlElement on a list writes each item as a repeated Bike element directly under Bikes, with
    /// no wrapper element.
    /// </summary>
    [XmlElement("Bike")]
    public List<Bike> BikeList { get; set; }


    /// <summary>
    /// Returns the first bike whose ID matches, or null when the list is empty or nothing matches;
    /// with duplicate IDs the earliest entry wins.
    /// </summary>
    public Bike GetBikeByID( int id )
    {
        if ( BikeList.Count > 0 )
        {
            for ( int i = 0; i < BikeList.Count; i++ )
            {
                if ( BikeList[ i ].ID == id )
                {
                    return BikeList[ i ];
                }
            }
            return null;
        }
        else
        {
            return null;
        }
    }


    /// <summary>
    /// The name comparison is exact and case-sensitive; the first match wins, and null is returned
    /// when none matches.
    /// </summary>
    public Bike GetBikeByName( string name )
    {
        foreach( Bike bike in BikeList )
        {
            if ( bike.Name == name )
            {
                return bike;
            }
        }
        return null;
    }
}


public class Bike
{
    [XmlAttribute]
    public string Name { get; set; }


    [XmlAttribute]
    public int ID { get; set; }


    [XmlElement("ScoreMultiplier")]
    public float Multiplier { get; set; }


    [XmlElement("Cost")]
    public int Cost { get; set; }
}


public class CostumeData
{
    /// <summary>
    /// Starting with an empty list lets the lookups run on a new object without a null check.
    /// </summary>
    public CostumeData()
    {
        CostumeList = new List<Costume>();
    }


    [XmlElement( "Costume" )]
    public List<Costume> CostumeList { get; set; }


    public Costume GetCostumeByID( int id )
    {
        if ( CostumeList.Count > 0 )
        {
            for ( int i = 0; i < CostumeList.Count; i++ )
            {
                if ( CostumeList[ i ].ID == id )
                {
                    return CostumeList[ i ];
                }
            }
            return null;
        }
        else
        {
            return null;
        }
    }


    /// <summary>
    /// Same first-match, case-sensitive rule as the bike lookup, returning null when no costume
    /// matches.
    /// </summary>
    public Costume GetCostumeByName( string name )
    {
        foreach ( Costume costume in CostumeList )
        {
            if ( costume.Name == name )
            {
                return costume;
            }
        }
        return null;
    }
}


public class Costume
{
    [XmlAttribute]
    public string Name { get; set; }


    [XmlAttribute]
    public int ID { get; set; }


    [XmlElement( "ScoreMultiplier" )]
    public float Multiplier { get; set; }


    [XmlElement( "Cost" )]
    public int Cost { get; set; }
}
