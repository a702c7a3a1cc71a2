using GTA;
using RealisticShootouts;
using Xunit;

public class MainTests : Host
{
	[Fact]
	public void LoadsAndTakesAFighterIntoAMoraleGroupOnItsFirstTick()
	{
		var fighter = Fighter(30);
		var main = new Main();
		Assert.Contains("Realistic Shootouts~bold~ loaded.", Screen.ToString());

		Run(main, 100);

		Assert.Equal(FiringPattern.Default, fighter.FiringPattern);
	}

	[Fact]
	public void LeavesPoliceAloneWithTheShippedSettings()
	{
		var gangMember = Fighter(30);
		var police = Fighter(31, relationship: 2);
		police.PedType = 6;

		Run(new Main(), 100);

		Assert.Equal(FiringPattern.Default, gangMember.FiringPattern);
		Assert.Equal(FiringPattern.FullAuto, police.FiringPattern);
	}
}
