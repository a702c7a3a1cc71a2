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
}
