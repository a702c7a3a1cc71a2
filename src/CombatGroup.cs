/*
 * Keeps the fighters of one side and derives a shared morale bonus from how many there are. Each
 * Update lets every dead member weigh on the active ones, and every fleeing member weigh on active
 * allies who can see it. It then drops inactive members and recalculates the bonus. Once per
 * player weapon fire interval it also tells each remaining member to check for incoming fire.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using GTA;
using GTA.Native;

namespace RealisticShootouts
{
	public class CombatGroup
	{
		public HashSet<Combatant> Combatants = new HashSet<Combatant>();
		public int Kills = 0;
		public int Fled = 0;

		public float Morale { get; private set; }
		private Ped Player { get => Game.Player.Character; }
		private int FireRate { get => (int)(1000 * Function.Call<float>(Hash.GET_WEAPON_TIME_BETWEEN_SHOTS, Player.Weapons.Current.Hash)); }
		private int LastShotFiredTime { get; set; }

		public void Add(Ped ped)
		{
			var combatant = new Combatant(ped, this);
			Combatants.Add(combatant);
			UpdateMorale();
		}

		public void UpdateMorale()
		{
			// 4 members give a bonus of 2, and 9 give 3.
			Morale = (float)Math.Sqrt(Combatants.Count);
		}

		public void Update()
		{
			CheckCasualties();
			CheckFlights();
			// Dead and fleeing members are tallied before this removal, so each one counts once; a
			// ped that no longer exists is dropped without being counted.
			if (Combatants.RemoveWhere(c => !c.IsActive) > 0)
			{
				UpdateMorale();
			}
			var checkFire = Game.GameTime > LastShotFiredTime && Game.Player.Character.IsShooting;
			if (checkFire)
			{
				LastShotFiredTime = Game.GameTime + FireRate;
			}
			foreach (var combatant in Combatants)
			{
				combatant.Update(checkFire);
			}
		}

		private void CheckCasualties()
		{
			var casualties = Combatants.Where(c => c.IsDead);
			if (casualties.Any())
			{
				var active = Combatants.Where(c => c.IsActive);
				
				foreach (var casualty in casualties)
				{
					var ped = casualty.Ped;

					foreach (var combatant in active)
					{
						combatant.RegisterCasualty(ped);
					}
				}

				Kills += casualties.Count();
			}
		}

		private void CheckFlights()
		{
			var fugitives = Combatants.Where(c => c.IsFleeing);
			if (fugitives.Any())
			{
				var active = Combatants.Where(c => c.IsActive);

				foreach (var fugitive in fugitives)
				{

					foreach (var combatant in active)
					{
						var visible = Function.Call<bool>(Hash.HAS_ENTITY_CLEAR_LOS_TO_ENTITY, combatant.Ped, fugitive.Ped);
						if (visible)
						{
							// A fleeing ally in sight costs the flight penalty, as a casualty does.
							combatant.Penalty += Combatant.FlightPenalty;
						}
					}
				}

				Fled += fugitives.Count();
			}
		}
	}
}
