using UnityEngine;
using System.Xml;
using System.Xml.Serialization;

/* The basic unit of input data for REST posting */
public class SocialPost
{
	/* This is a unique data string which works as a key in the form string */
	[XmlAttribute("ID")]
	public string ID{get;set;}
		
	/// <summary>
	/// Message is used as the post description text.
	/// </summary>
	[XmlElement("Message")]
	public string Message{get;set;}
	
	/// <summary>
	/// ImageLink is sent as the post's picture URL.
	/// </summary>
	[XmlElement("ImageLink")]
	public string ImageLink{get;set;}
	
	public SocialPost()
	{	
	}
}
