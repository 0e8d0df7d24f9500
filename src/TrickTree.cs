/*
 * Builds a prefix tree of tricks from a TrickCollection. Each trick's space-separated direction
 * string becomes a path of eTrickDir nodes under m_Root. The node at the end of the path is marked
 * as a trick and given its ID, name, points, duration and world and level requirements. CheckTrick
 * walks from a given node up toward the root and returns the nearest trick node.
 */
using UnityEngine;

public class TrickTree
{
	/// <summary>
	/// Static and only ever raised, so it holds the largest space count across every tree built.
	/// </summary>
	static int MAX_DEPTH = -1;

	public TrickTree (TrickCollection collection)
	{
		m_Root = new TrickNode();

		foreach (TrickData data in collection.TrickList)
		{
			TrickNode node = m_Root;
			string dirText = string.Empty;
			int arrayLength = data.Directions.Length;
			char[] cArray = data.Directions.ToCharArray();

			if(arrayLength <= 0)
			{
				Debug.LogWarning(@"[Trick Tree] Trick ID: " + data.Name + @" returned no input from <Directions> section");
			}

			// Counts spaces, not valid directions: "E  S" with a doubled space gives 2.
			int strDepth = 0;
			for(int i = 0; i < arrayLength; ++i)
			{
				if(cArray[i].Equals(' '))
				{
					// Unknown or empty tokens, such as those from doubled spaces, decode to
					// INVALID and are skipped.
					eTrickDir dir = DecodeDirection(dirText);

					if(dir != eTrickDir.INVALID)
					{
						node.AddNode(dir);
						node = node.GetNode(dir);
					}

					dirText = string.Empty;
					strDepth++;
				}
				else
				{
					dirText += cArray[i];
				}
			}

			// The last token has no trailing space, so it is decoded after the loop; for "E S" the
			// loop adds E and S is added here.
			eTrickDir finalDir = DecodeDirection(dirText);

			if(finalDir != eTrickDir.INVALID)
			{
				node.AddNode(finalDir);
				node = node.GetNode(finalDir);
			}

			// A trick with no known direction has no node of its own and is left out.
			if(node == m_Root)
			{
				continue;
			}
			node.SetTrickID(data.ID);
			node.Name = data.Name;
			node.PointValue = data.Points;
			node.AnimationTime = data.Duration;
			node.RequiredWorld = data.WorldReq;
			node.RequiredLevel = data.LevelReq;
			node.IsTrick = true;

			if(strDepth > MAX_DEPTH)
			{
				MAX_DEPTH = strDepth;
			}
		}
	}

	public TrickNode Root
	{		
		get { return m_Root; }
	}

	public TrickNode CheckTrick(TrickNode currNode)
	{
		if(currNode == null)
		{
			Debug.LogError(@"[TrickTree] CheckTrick was given a null node");
			return null;
		}

		// The loop stops at a node with no parent without testing it, so a parentless node passed
		// in yields null.
		while(currNode.GetParent() != null)
		{
			if(currNode.IsTrick)
			{
				return currNode;
			}

			currNode = currNode.GetParent();
		}

		return null;
	}

	eTrickDir DecodeDirection(string word)
	{
		// Matches exactly and case-sensitively, so "e" or "NNE" decode to INVALID.
		if(word.Equals("E")) {return eTrickDir.E;}
		if(word.Equals("SE")) {return eTrickDir.SE;}
		if(word.Equals("S")) {return eTrickDir.S;}
		if(word.Equals("SW")) {return eTrickDir.SW;}
		if(word.Equals("W")) {return eTrickDir.W;}
		if(word.Equals("NW")) {return eTrickDir.NW;}
		if(word.Equals("N")) {return eTrickDir.N;}
		if(word.Equals("NE")) {return eTrickDir.NE;}
		
		return eTrickDir.INVALID;
	}

	private TrickNode m_Root;
}
