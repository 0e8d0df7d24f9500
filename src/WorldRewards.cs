/*
 * Holds a world's reward amounts, serialized as the XML elements Payout and BonusPayout.
 */
using System.Xml;
using System.Xml.Serialization;

using UnityEngine;

public class WorldRewards
{
	[XmlElement("Payout")]
	public int Reward { get; set; }
	
	[XmlElement("BonusPayout")]
	public int BonusReward { get; set; }
}
