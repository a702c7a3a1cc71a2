// The host's part, as the game would play it: fills the stand-in world, creates Main as Script Hook V .NET
// does and raises its Tick every 100 ms frame while a shootout plays out. Run it from the repo root, which
// stands for the game's folder.
using System;
using System.Linq;
using GTA;
using GTA.Math;

static class Program
{
	static Ped Spawn(string name, float x, float y, int relationship)
	{
		var ped = new Ped { Name = name, Position = new Vector3(x, y, 0), RelationshipGroup = new RelationshipGroup(relationship), Target = Game.Player.Character };
		World.Peds.Add(ped);
		return ped;
	}

	static string Describe(Ped ped) => $"{ped.Name}: " + (ped.IsDead ? "dead" : ped.IsFleeing ? "fleeing" : $"{ped.Accuracy} {ped.FiringPattern}");

	static void Main()
	{
		var player = Game.Player.Character;
		player.Weapons.Current.Hash = WeaponHash.Pistol;
		Weapon.TimeBetweenShots[WeaponHash.Pistol] = 0.3f;
		var gang = new[] { Spawn("G1", 6, 6, 1), Spawn("G2", 8, -6, 1), Spawn("G3", 14, 2, 1), Spawn("G4", 16, -2, 1), Spawn("G5", 19, 0, 1) };
		gang[1].IsInCover = true;
		var police = Spawn("Police", 10, 10, 2);
		police.PedType = 6;
		var missionPed = Spawn("Mission", -12, 6, 3);
		missionPed.IsPersistent = true;

		var script = new RealisticShootouts.Main();
		var shakeEnd = 0;
		for (Game.GameTime = 100; Game.GameTime <= 50000; Game.GameTime += 100)
		{
			var time = Game.GameTime;
			// The player fires at the first two for four seconds, then G3 is killed and G4 injured; the gang's
			// bullets land near the player for three seconds, and then the fight goes quiet.
			player.IsShooting = time > 1000 && time <= 5000;
			World.Bullets.Clear();
			if (player.IsShooting) World.Bullets.AddRange(gang.Take(2).Select(p => new Bullet { Position = new Vector3(p.Position.X + 2, p.Position.Y, 0), FiredByPlayer = true }));
			if (time == 5000) gang[2].IsDead = gang[3].IsInjured = true;
			if (time > 6000 && time <= 9000) World.Bullets.Add(new Bullet { Position = new Vector3(1, 1, 0) });
			if (GameplayCamera.IsShaking && time >= shakeEnd) GameplayCamera.StopShaking();

			script.RaiseTick();

			if (GameplayCamera.IsShaking && shakeEnd <= time) shakeEnd = time + 1000;
			if (time % 1000 == 0) Console.WriteLine($"{time / 1000,2} s  " + string.Join(" | ", gang.Concat(new[] { police, missionPed }).Select(Describe)));
		}
	}
}
