/*
 * Checks how tricks read from XML become paths of directions from the root, and which trick
 * CheckTrick finds for a node. Tests run one at a time because the engine and the console are
 * shared static state.
 */
using UnityEngine;
using Xunit;

[assembly: CollectionBehavior(DisableTestParallelization = true)]

public class TrickTreeTests
{
	[Fact]
	public void PathPastATrickGivesTheDeepestTrickOnIt()
	{
		string xml = "<Tricks><Trick Name=\"A\" ID=\"1\"><Directions>N</Directions></Trick>"
			+ "<Trick Name=\"B\" ID=\"2\"><Directions>N S E</Directions></Trick></Tricks>";
		TrickTree tree = new TrickTree(new TrickCollection().DeserializeFromString(xml));

		// The node after N S has no trick of its own, so A, which ends at N, is the deepest trick
		// on that path.
		Assert.Equal("A", tree.CheckTrick(tree.Root.GetNode(eTrickDir.N).GetNode(eTrickDir.S)).Name);
		Assert.Equal("B", tree.CheckTrick(tree.Root.GetNode(eTrickDir.N).GetNode(eTrickDir.S).GetNode(eTrickDir.E)).Name);
		Assert.Null(tree.CheckTrick(tree.Root));
	}

	[Fact]
	public void UnknownAndEmptyDirectionsAreSkippedAndATrickWithoutAnyIsLeftOut()
	{
		string xml = "<Tricks><Trick Name=\"A\" ID=\"1\"><Directions>N  X S</Directions></Trick>"
			+ "<Trick Name=\"B\" ID=\"2\"><Directions></Directions></Trick>"
			+ "<Trick Name=\"C\" ID=\"3\"><Directions>E Y</Directions></Trick></Tricks>";
		TrickTree tree = new TrickTree(new TrickCollection().DeserializeFromString(xml));

		// The double space and the unknown X and Y are skipped, and B, with no directions, is
		// never placed on the root.
		Assert.Equal("A", tree.CheckTrick(tree.Root.GetNode(eTrickDir.N).GetNode(eTrickDir.S)).Name);
		Assert.Equal("C", tree.CheckTrick(tree.Root.GetNode(eTrickDir.E)).Name);
		Assert.False(tree.Root.IsTrick);
	}
}
