using System;
using System.IO;
using System.Linq;
using GTA;
using GTA.Math;
using RealisticShootouts;
using Xunit;

// The stand-in world is static.
[assembly: CollectionBehavior(DisableTestParallelization = true)]

/// <summary>Plays the host's part on a fresh stand-in world, with the console as the screen.</summary>
public abstract class Host
{
	protected readonly Ped Player = new Ped { Name = "player" };
	protected readonly StringWriter Screen = new StringWriter();

	protected Host()
	{
		Console.SetOut(Screen);
		World.Peds.Clear();
		World.Bullets.Clear();
		GameplayCamera.StopShaking();
		Weapon.TimeBetweenShots[WeaponHash.Pistol] = 0.3f;
		Player.Weapons.Current.Hash = WeaponHash.Pistol;
		Game.Player.Character = Player;
		Game.GameTime += 1000;
	}

	/// <summary>A ped of the relationship group fighting the player, far enough that no bullet near it is near the player.</summary>
	protected Ped Fighter(float x, int relationship = 1)
	{
		var ped = new Ped { Position = new Vector3(x, 0, 0), RelationshipGroup = new RelationshipGroup(relationship), Target = Player, FiringPattern = FiringPattern.FullAuto };
		World.Peds.Add(ped);
		return ped;
	}

	protected static CombatGroup Group(params Ped[] peds)
	{
		var group = new CombatGroup();
		foreach (var ped in peds) group.Add(ped);
		return group;
	}

	protected static Combatant Of(CombatGroup group, Ped ped) => group.Combatants.Single(c => c.Ped == ped);

	/// <summary>Advances the game in 100 ms frames, raising Tick on each.</summary>
	protected static void Run(Script script, int ms)
	{
		for (var end = Game.GameTime + ms; Game.GameTime < end;)
		{
			Game.GameTime += 100;
			script.RaiseTick();
		}
	}
}
