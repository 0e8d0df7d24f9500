/*
 * Describes one level as read by XmlSerializer. Zoom limits and zoom speed are attributes. Score
 * thresholds, landing bonus, cut scene and tutorial counts and camera pan limits are elements, and
 * each repeated Score element adds to Scores in order.
 */
using System;
using System.Collections.Generic;
using UnityEngine;

public class Level 
{
	[System.Xml.Serialization.XmlAttribute]
	public int 	ID {get;set;}
	
	[System.Xml.Serialization.XmlAttribute]
    public float MaxZoomDist { get; set; }
	[System.Xml.Serialization.XmlAttribute]
    public float MinZoomDist { get; set; }
	[System.Xml.Serialization.XmlAttribute]
    public float ZoomSpeed { get; set; }
	
	[System.Xml.Serialization.XmlElement("Score")]
	public List<int> Scores { get; set; }
	[System.Xml.Serialization.XmlElement("LandingBonus")]
	public int LandingBonus { get; set; }
	
	[System.Xml.Serialization.XmlElement("CutScenes")]
	public int CutScenes { get; set; }
	[System.Xml.Serialization.XmlElement("Tutorials")]
	public int Tutorials { get; set; }
	
	[System.Xml.Serialization.XmlElement("MaxCamMovementX")]
	public int MaxPanX {get; set;}
	[System.Xml.Serialization.XmlElement("MinCamMovementX")]
	public int MinPanX {get; set;}
	
	public Level()
	{
		Scores = new List<int>();
	}
	
	/// <summary>
	/// Stars count from 1. With three scores, 2 stars returns Scores[1], while 0, negatives or 4
	/// return -1.
	/// </summary>
	public int GetRequiredScore(int stars)
	{
		if(stars > 0 && stars <= Scores.Count)
		return Scores[stars-1];
		else return -1;
	}
}
