using UnityEngine;
using Xunit;

public class StartTests : Harness
{
	[Fact]
	public void MainPathEndsOnTheMenuWithLevel2OpenAndLevel1Scored()
	{
		MainPath.Play(_ => { });

		Assert.Equal("Scene_MainMenu", Scene);
		Assert.Equal(1, PlayerPrefs.GetInt("Scene_Stage1_Level2Unlocked"));
		// Time, the three fragments on the walk and no monsters: three stars
		Assert.Equal(3, PlayerPrefs.GetInt("Scene_Stage1_Level1TotalStars"));
	}
}
