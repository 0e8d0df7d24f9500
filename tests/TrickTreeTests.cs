using System.IO;
using UnityEngine;
using Xunit;

[assembly: CollectionBehavior(DisableTestParallelization = true)]

public class TrickTreeTests
{
	[Fact]
	public void TrickFromXmlIsFoundAfterItsSwipePath()
	{
		string xml = File.ReadAllText(Path.Combine(Engine.ResourcesPath, "_XML", "TricksGround.xml"));
		TrickTree tree = new TrickTree(new TrickCollection().DeserializeFromString(xml));

		TrickNode node = tree.Root.GetNode(eTrickDir.E).GetNode(eTrickDir.W).GetNode(eTrickDir.E);
		TrickNode trick = tree.CheckTrick(node);

		Assert.Equal("Side Saddle", trick.Name);
		Assert.Equal(250, trick.PointValue);
		Assert.Equal(1, trick.RequiredWorld);
		Assert.Equal(5, trick.RequiredLevel);
	}

	[Fact]
	public void PathPastATrickGivesTheDeepestTrickOnIt()
	{
		string xml = "<Tricks><Trick Name=\"A\" ID=\"1\"><Directions>N</Directions></Trick>"
			+ "<Trick Name=\"B\" ID=\"2\"><Directions>N S E</Directions></Trick></Tricks>";
		TrickTree tree = new TrickTree(new TrickCollection().DeserializeFromString(xml));

		Assert.Equal("A", tree.CheckTrick(tree.Root.GetNode(eTrickDir.N).GetNode(eTrickDir.S)).Name);
		Assert.Equal("B", tree.CheckTrick(tree.Root.GetNode(eTrickDir.N).GetNode(eTrickDir.S).GetNode(eTrickDir.E)).Name);
		Assert.Null(tree.CheckTrick(tree.Root));
	}
}
