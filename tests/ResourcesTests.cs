using System.Collections;
using UnityEngine;
using Xunit;

public class ResourcesTests
{
	[Fact]
	public void DataLoadsThroughTheDataManagersOwnPaths()
	{
		Engine.Reset();
		DataManager data = DataManager.Instance();

		Assert.Equal(6, data.Worlds.WorldList.Count);
		foreach (WorldData world in data.Worlds.WorldList)
		{
			Assert.Equal(10, world.Levels.Count);
		}
		Assert.Equal(0, data.Shop.Bikes.GetBikeByID(1).Cost);
		Assert.NotEmpty(data.AirTricks.TrickList);
		Assert.NotEmpty(data.GroundTricks.TrickList);
		Assert.NotNull(data.SocialData.GetPostInfo("GameComplete"));
	}

	[Fact]
	public void EverySoundBankHasAClip()
	{
		Engine.Reset();
		IList banks = (IList)Build.Get(SFXManager.Instance(), "m_AudioClips");

		Assert.Equal(29, banks.Count);
		foreach (object bank in banks)
		{
			Assert.NotEmpty((IList)Build.Get(bank, "m_BankList"));
		}
	}
}
