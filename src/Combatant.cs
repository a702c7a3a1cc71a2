/*
 * Tracks one fighter's morale and turns it into behaviour. Morale is the fighter's own capped
 * starting value, plus the group bonus, minus a penalty that grows with nearby deaths, fleeing
 * allies, injury and bullets passing close. Each Update maps morale, in steps of two, onto a
 * MoraleState that sets firing pattern and accuracy. Once morale reaches zero or less, the fighter
 * is sent to flee.
 */
using System;
using System.Globalization;
using GTA;
using GTA.Math;
using GTA.Native;

namespace RealisticShootouts
{
	public enum MoraleState
	{
		Panicking = 0,
		Wavering = 1,
		Uncertain = 2,
		Confident = 3,
		Eager = 4
	}

	public class Combatant
	{
		/// <summary>
		/// Parsed with the invariant culture so a dot is the decimal mark whatever the system
		/// locale.
		/// </summary>
		private static readonly float BaseMorale = float.Parse(Main.Configuration.GetValue<string>("CONFIG", "BaseMorale", "5.0"), CultureInfo.InvariantCulture);
		private static readonly float RandomMorale = float.Parse(Main.Configuration.GetValue<string>("CONFIG", "RandomMorale", "2.0"), CultureInfo.InvariantCulture);
		private static readonly float KillPenalty = float.Parse(Main.Configuration.GetValue<string>("CONFIG", "KillPenalty", "1.0"), CultureInfo.InvariantCulture);
		private static readonly float InjuryPenalty = float.Parse(Main.Configuration.GetValue<string>("CONFIG", "InjuryPenalty", "1.0"), CultureInfo.InvariantCulture);
		public static readonly float FlightPenalty = float.Parse(Main.Configuration.GetValue<string>("CONFIG", "FlightPenalty", "0.5"), CultureInfo.InvariantCulture);

		private readonly CombatGroup Group;
		public readonly Ped Ped;
		/// <summary>
		/// Accuracy at enlistment; every state scales from it, so repeated state changes never
		/// compound.
		/// </summary>
		private readonly int Accuracy;

		private const float MaxMorale = 10f;
		private const float KillDistanceTreshold = 20f;
		private const float KillDistanceFactor = 0.5f;
		private const float SUPPRESSION_RADIUS = 5f;
		private const float SUPPRESSION_PENALTY = 0.75f;
		private const float TAKING_FIRE_RADIUS = 10f;
		private const float TAKING_FIRE_PENALTY = 0.25f;

		public MoraleState CurrentState { get; set; }
		private float RawMorale { get; set; }
		public float Morale {
			get => RawMorale + Group.Morale - Penalty;
			// Only the fighter's own part is capped: with RawMorale 10 and a group bonus of 3,
			// Morale still reads 13 before the penalty.
			set => RawMorale = Math.Min(MaxMorale, value);
		}
		public bool IsActive { get => Ped != null && Ped.Exists() && !IsDead && !IsFleeing; }
		public bool IsDead  { get => Ped != null && Ped.Exists() && Function.Call<bool>(Hash.IS_PED_DEAD_OR_DYING, Ped); }
		public bool IsFleeing { get => Ped != null && Ped.IsFleeing; }
		public bool IsInjured { get; set; }
		public float Penalty { get; set; }
		/// <summary>
		/// One generator serves every fighter, so those enlisted or hit in the same tick still
		/// draw values of their own.
		/// </summary>
		private static Random Random { get; } = new Random();
		private Ped Player { get => Game.Player.Character; }
		private Ped Target
		{
			get
			{
				if (Ped.IsInCombatAgainst(Player)) return Player;
				return Function.Call<Ped>(Hash.GET_PED_TARGET_FROM_COMBAT_PED, Ped, 0);
			}
		}

		private bool Supressed()
		{
			var position = Ped.Position;
			return Function.Call<bool>(Hash.IS_BULLET_IN_AREA, position.X, position.Y, position.Z, SUPPRESSION_RADIUS, true);
		}

		private bool TakingFire()
		{
			var position = Ped.Position;
			return Function.Call<bool>(Hash.IS_BULLET_IN_AREA, position.X, position.Y, position.Z, TAKING_FIRE_RADIUS, true);
		}

        public Combatant(Ped ped, CombatGroup group)
		{
			Ped = ped;
			Group = group;
			Accuracy = ped.Accuracy;

			var rand = (float)Random.NextDouble();
			// With the defaults, starting own morale lies from 5 up to just under 7.
			Morale = BaseMorale + RandomMorale * rand;
		}

		public void Update(bool checkFire)
		{
			if (Morale > 0)
			{
				CheckState();
				if (checkFire)
				{
					CheckFire();
				}
				if (!IsInjured && Ped.IsInjured)
				{
					Penalty += InjuryPenalty;
					IsInjured = true;
				}
				return;
			}

			Flee();
		}

		private void CheckState()
		{
			// Morale 7.5 gives 3, Confident, and 1.9 gives 0, Panicking; morale of 10 or more
			// gives a number past Eager that matches no case in SetState.
			var newState = (int)Math.Floor(Morale / 2f);
			if (newState != (int)CurrentState)
			{
				SetState((MoraleState)newState);
			}
		}

		private void CheckFire()
		{
			var penalty = 0f;
			if (Supressed())
			{
				// Inside the suppression radius, cover lowers the cost from 0.75 to 0.25, the same
				// as a bullet that lands farther out.
				if (Ped.IsInCover)
				{
					penalty += TAKING_FIRE_PENALTY;
				}
				else
				{
					penalty += SUPPRESSION_PENALTY;
				}
			}
			else if (TakingFire())
			{
				penalty += TAKING_FIRE_PENALTY;
			}
			Penalty += penalty;
		}

		private void SetState(MoraleState state)
		{
			CurrentState = state;
			switch (state)
			{
				case MoraleState.Panicking:
					Ped.FiringPattern = FiringPattern.FullAuto;
					// A base accuracy of 50 becomes 10 here and 25 when wavering.
					Ped.Accuracy = (int)(Accuracy * 0.2f);
					break;
				case MoraleState.Wavering:
					Ped.FiringPattern = FiringPattern.FullAuto;
					Ped.Accuracy = (int)(Accuracy * 0.5f);
					break;
				case MoraleState.Uncertain:
					Ped.FiringPattern = FiringPattern.Default;
					Ped.Accuracy = Accuracy;
					break;
				case MoraleState.Confident:
					Ped.FiringPattern = FiringPattern.Default;
					Ped.Accuracy = Accuracy;
					break;
				case MoraleState.Eager:
					Ped.FiringPattern = FiringPattern.Default;
					Ped.Accuracy = Accuracy;
					break;
			}
		}

		private void Flee()
		{
			var target = Target;
			if (target != null)
			{
				Ped.Task.FleeFrom(target, -1);
				Ped.PlayAmbientSpeech("GENERIC_FRIGHTENED_HIGH", SpeechModifier.Force);
				Ped.BlockPermanentEvents = true;
			}
		}

		public void RegisterCasualty(Ped ped)
		{
			var distance = World.GetDistance(Ped.Position, ped.Position);
			// Deaths within 20 metres add closeness: 8 metres away gives (20 - 8) * 0.5 = 6, and
			// 20 metres or more gives 0.
			distance = Math.Max(0f, KillDistanceTreshold - distance);
			distance *= KillDistanceFactor;

			var visible = Function.Call<bool>(Hash.HAS_ENTITY_CLEAR_LOS_TO_ENTITY, Ped, ped);

			// rand lies from 0.5 up to 1, so with the defaults a visible death 8 metres away costs
			// 3.5 up to 7, while an unseen one costs only the closeness part, scaled the same way.
			var rand = 0.5 + Random.NextDouble() / 2d;
			var penalty = (visible ? KillPenalty + distance : distance) * (float)rand;
			Penalty += penalty;
		}
	}
}
