/*
 * Runs Main through whole ticks on a Host world. A Fighter starts at FullAuto, so Default shows
 * the script took the ped into a group, and FullAuto shows it left the ped alone.
 */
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

	[Fact]
	public void EachScanTakesLivingHumanFreePedsInCombatIntoOneGroupPerRelationship()
	{
		var fighter = Fighter(30);
		var mate = Fighter(32);
		var rival = Fighter(31, relationship: 2);
		var dead = Fighter(34);
		dead.IsDead = true;
		var animal = Fighter(40);
		animal.IsHuman = false;
		var missionPed = Fighter(50);
		missionPed.IsPersistent = true;
		var bystander = Fighter(60);
		bystander.Target = null;
		var main = new Main();

		Run(main, 100);

		// Had the dead ped beside it been taken in, its death would have shaken the fighter.
		Assert.Equal(FiringPattern.Default, fighter.FiringPattern);
		Assert.All(new[] { animal, missionPed, bystander }, p => Assert.Equal(FiringPattern.FullAuto, p.FiringPattern));

		var latecomer = Fighter(70, relationship: 3);
		Run(main, 100);
		// The latecomer is not taken in on the first frame after it appears but is taken in within
		// the next second, so scans do not run every frame.
		Assert.Equal(FiringPattern.FullAuto, latecomer.FiringPattern);
		Run(main, 1000);
		Assert.Equal(FiringPattern.Default, latecomer.FiringPattern);

		fighter.IsDead = true;
		Run(main, 100);
		// The mate shares the dead fighter's group and is shaken, while the rival, of another
		// relationship, is not.
		Assert.True(mate.IsFleeing || mate.FiringPattern == FiringPattern.FullAuto);
		Assert.Equal(FiringPattern.Default, rival.FiringPattern);
	}
}
