/*
 * Script that enlists fighting peds into combat groups keyed by relationship group and drives
 * those groups each tick. Every CheckInterval milliseconds it scans all peds for new fighters. On
 * every tick it updates groups that still have members, discards empty ones and runs the player's
 * stress handling. Settings are loaded once from the ini file and shared with the other classes.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using GTA;
using GTA.UI;
using GTA.Native;
using GTA.Math;

namespace RealisticShootouts
{
	public class Main : Script
	{
		public static readonly ScriptSettings Configuration = ScriptSettings.Load("scripts\\RealisticShootouts.ini");
		private static readonly bool ApplyToCops = Configuration.GetValue<bool>("CONFIG", "ApplyToCops", false);
		private static int CheckInterval = Configuration.GetValue<int>("CONFIG", "CheckInterval", 1000);

		private int CheckTime { get; set; }
		private readonly Dictionary<RelationshipGroup, CombatGroup> combatGroups = new Dictionary<RelationshipGroup, CombatGroup>();
		private readonly HashSet<Ped> PedsInCombat = new HashSet<Ped>();

		public Main()
		{
			Notification.Show("~bold~Realistic Shootouts~bold~ loaded.");
			Tick += OnTick;
		}

		private void OnTick(object sender, EventArgs e)
		{
			if (Game.GameTime > CheckTime)
			{
				AddCombatants();
				CheckTime = Game.GameTime + CheckInterval;
			}
			if (combatGroups.Any())
			{
				var remove = new HashSet<RelationshipGroup>();
				foreach (var group in combatGroups)
				{
					var combatGroup = group.Value;
					if (combatGroup.Combatants.Any())
					{
						combatGroup.Update();
						continue;
					}

					// Empty groups are gathered here and removed after the loop, since the
					// dictionary cannot change while it is being enumerated.
					remove.Add(group.Key);
				}

				foreach (var group in remove)
				{
					combatGroups.Remove(group);
				}
			}

			Player.Process();
		}

		private bool IsCop(Ped ped)
		{
			if (!ApplyToCops)
			{
				var pedType = Function.Call<int>(Hash.GET_PED_TYPE, ped);
				// Only these ped types count as cops, and only when ApplyToCops is not set; they are
				// then left out of morale handling.
				if (pedType == 6 || pedType == 27 || pedType == 29) return true;
			}
			return false;
		}

		private bool IsCombatant(Ped ped) => ped.IsInCombat && !IsCop(ped) && !PedsInCombat.Contains(ped);

		private void AddCombatants()
		{
			// Persistent peds are skipped, and PedsInCombat keeps a ped from joining a group
			// twice.
			var combatants = World.GetAllPeds()
				.Where(p => p.IsHuman
				&& p.IsAlive
				&& !p.IsPersistent
				&& IsCombatant(p))
				.ToList();

			foreach (var combatant in combatants)
			{
				var relationship = combatant.RelationshipGroup;
				if (!combatGroups.ContainsKey(relationship))
				{
					var combatGroup = new CombatGroup();
					combatGroups.Add(relationship, combatGroup);
				}
				combatGroups[relationship].Add(combatant);
				PedsInCombat.Add(combatant);
			}
			// Dropping fleeing peds lets one that later fights again be enlisted anew; dead ones
			// stay out, because only living peds are scanned.
			PedsInCombat.RemoveWhere(p => p.IsDead || p.IsFleeing);
		}
	}
}
