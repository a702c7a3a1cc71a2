using System;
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
		Of(group, coward).Penalty = 100;
		group.Update();
		Assert.True(coward.IsFleeing);
		float witnessBefore = Of(group, witness).Morale, unseenBefore = Of(group, unseen).Morale;

		group.Update();

		Assert.Equal(1, group.Fled);
		Assert.True(Of(group, witness).Morale < witnessBefore);
		// Only the group bonus falls, from the square root of four to that of three.
		Assert.Equal(unseenBefore - (2 - Math.Sqrt(3)), Of(group, unseen).Morale, 3);
	}
}
