/*
 * Drives a morale group directly on a fresh Host world. Each test places fighters along the x axis
 * and changes deaths, flight, sight, cover, penalties or bullets. It then calls Update one or more
 * times and checks morale, penalties, firing and the Kills and Fled counts, and repeated Updates
 * on an unchanged world check that each event counts once.
 */
using System;
using System.Linq;
using GTA;
using GTA.Math;
using RealisticShootouts;
using Xunit;

public class CombatGroupTests : Host
{
	[Fact]
	public void AnAllyFleeingInSightCostsMoraleAndOneOutOfSightKeepsIt()
	{
		var coward = Fighter(30);
		var witness = Fighter(31);
		var unseen = Fighter(32);
		var fourth = Fighter(33);
		unseen.IsOutOfSight = true;
		var group = Group(coward, witness, unseen, fourth);
		// A penalty of 100 leaves no morale, so the first Update makes the coward flee before the
		// others are measured.
		Of(group, coward).Penalty = 100;
		group.Update();
		Assert.True(coward.IsFleeing);
		float witnessBefore = Of(group, witness).Morale, unseenBefore = Of(group, unseen).Morale;

		// Only this second Update sees the flight: the witness, in sight, loses morale, while the
		// unseen ally loses only its share of the group bonus.
		group.Update();

		Assert.Equal(1, group.Fled);
		Assert.True(Of(group, witness).Morale < witnessBefore);
		// Only the group bonus falls, from the square root of four to that of three.
		Assert.Equal(unseenBefore - (2 - Math.Sqrt(3)), Of(group, unseen).Morale, 3);
	}

	[Fact]
	public void MoraleSetsFiringFromTheAccuracyHeldWhenEnlisted()
	{
		var ped = Fighter(30);
		ped.Accuracy = 60;
		var group = Group(ped);
		var fighter = Of(group, ped);
		group.Update();
		Assert.Equal(FiringPattern.Default, ped.FiringPattern);
		// The accuracies 12, 30 and 60 are 0.2, 0.5 and all of the 60 the ped held when added.
		var steps = new[] { (1.5f, FiringPattern.FullAuto, 12), (3f, FiringPattern.FullAuto, 30), (5f, FiringPattern.Default, 60), (1.5f, FiringPattern.FullAuto, 12) };
		foreach (var (morale, pattern, accuracy) in steps)
		{
			// Adding the gap between current and wanted morale to the penalty brings morale to the
			// wanted value, and from 3 to 5 the gap is negative, so the penalty falls.
			fighter.Penalty += fighter.Morale - morale;
			group.Update();
			Assert.Equal(pattern, ped.FiringPattern);
			Assert.Equal(accuracy, ped.Accuracy);
		}
	}

	[Fact]
	public void ACasualtyCostsMoreCloseByAndInSightAndCountsOnce()
	{
		var casualty = Fighter(30);
		var near = Fighter(40);
		var far = Fighter(60);
		var unseen = Fighter(62);
		unseen.IsOutOfSight = true;
		var group = Group(casualty, near, far, unseen);
		Combatant nearFighter = Of(group, near), farFighter = Of(group, far), unseenFighter = Of(group, unseen);
		casualty.IsDead = true;

		group.Update();
		group.Update();

		Assert.Equal(1, group.Kills);
		// Near stands 10 units from the casualty and far stands 30, so near pays more, and the
		// second Update adds nothing.
		Assert.InRange(nearFighter.Penalty, 3f, 6f);
		Assert.InRange(farFighter.Penalty, 0.5f, 1f);
		Assert.Equal(0f, unseenFighter.Penalty);
	}

	[Fact]
	public void AFighterWithNoMoraleLeftFleesFrightenedAndCountsOnce()
	{
		var fromPlayer = Fighter(30);
		var fromOther = Fighter(31);
		fromOther.Target = new Ped();
		var group = Group(fromPlayer, fromOther);
		foreach (var fighter in group.Combatants) fighter.Penalty = 100;

		group.Update();
		group.Update();
		group.Update();

		Assert.All(new[] { fromPlayer, fromOther }, p =>
		{
			Assert.True(p.IsFleeing);
			Assert.True(p.BlockPermanentEvents);
			Assert.Equal("GENERIC_FRIGHTENED_HIGH", p.LastSpeech);
		});
		Assert.Equal(2, group.Fled);
		Assert.Empty(group.Combatants);
	}

	[Fact]
	public void ThePlayersFireCostsMoraleOncePerShotAndAnInjuryOnce()
	{
		var exposed = Fighter(30);
		var covered = Fighter(50);
		var nearby = Fighter(70);
		var clear = Fighter(100);
		covered.IsInCover = true;
		var group = Group(exposed, covered, nearby, clear);
		World.Bullets.Add(new Bullet { Position = new Vector3(33, 0, 0), FiredByPlayer = true });
		World.Bullets.Add(new Bullet { Position = new Vector3(52, 0, 0), FiredByPlayer = true });
		World.Bullets.Add(new Bullet { Position = new Vector3(77, 0, 0), FiredByPlayer = true });
		World.Bullets.Add(new Bullet { Position = new Vector3(100, 0, 0) });
		Func<float[]> penalties = () => new[] { exposed, covered, nearby, clear }.Select(p => Of(group, p).Penalty).ToArray();

		group.Update();
		Assert.Equal(new[] { 0f, 0f, 0f, 0f }, penalties());

		Player.IsShooting = true;
		group.Update();
		// The bullets land 3, 2 and 7 units from the first three fighters, so the covered one pays
		// only what nearby pays, and the bullet at clear is not the player's.
		Assert.Equal(new[] { 0.75f, 0.25f, 0.25f, 0f }, penalties());
		group.Update();
		Assert.Equal(0.75f, Of(group, exposed).Penalty);
		// 400 ms is past the pistol's 0.3 s between shots, so the same bullets count as a new
		// shot.
		Game.GameTime += 400;
		group.Update();
		Assert.Equal(1.5f, Of(group, exposed).Penalty);

		clear.IsInjured = true;
		group.Update();
		group.Update();
		Assert.Equal(1f, Of(group, clear).Penalty);
	}
}
