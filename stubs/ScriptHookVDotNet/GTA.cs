// Stand-in for Script Hook V .NET (v3) and the game world it scripts, written from this script's calls:
// not the real library. It holds one small world that a host (the example, the tests) fills and changes:
// the clock, the player, the peds and the bullets in flight. The console stands for the screen.
using System;
using System.Collections.Generic;
using System.Globalization;
using System.IO;
using System.Linq;
using GTA.Math;

namespace GTA
{
	public class Script
	{
		public event EventHandler Tick;

		/// <summary>The host raises Tick through this once per frame.</summary>
		public void RaiseTick() => Tick?.Invoke(this, EventArgs.Empty);
	}

	public class ScriptSettings
	{
		private readonly Dictionary<string, string> values = new Dictionary<string, string>(StringComparer.OrdinalIgnoreCase);

		/// <summary>Reads an INI file relative to the game's folder (the current one); a missing file gives no values.</summary>
		public static ScriptSettings Load(string filename)
		{
			var settings = new ScriptSettings();
			var path = filename.Replace('\\', Path.DirectorySeparatorChar);
			if (!File.Exists(path)) return settings;
			var section = "";
			foreach (var line in File.ReadAllLines(path).Select(l => l.Trim()))
			{
				var equals = line.IndexOf('=');
				if (line.StartsWith("[") && line.EndsWith("]")) section = line.Substring(1, line.Length - 2);
				else if (equals > 0 && !line.StartsWith(";")) settings.values[section + "/" + line.Substring(0, equals).Trim()] = line.Substring(equals + 1).Trim();
			}
			return settings;
		}

		public T GetValue<T>(string section, string name, T defaultvalue)
		{
			if (!values.TryGetValue(section + "/" + name, out var value)) return defaultvalue;
			return (T)Convert.ChangeType(value, typeof(T), CultureInfo.InvariantCulture);
		}
	}

	public static class Game
	{
		/// <summary>Milliseconds of game time; the host advances it.</summary>
		public static int GameTime { get; set; }
		public static Player Player { get; } = new Player();
	}

	public class Player
	{
		public Ped Character { get; set; } = new Ped();
	}

	public static class World
	{
		/// <summary>The peds in the world and the bullets in flight, both filled by the host.</summary>
		public static readonly List<Ped> Peds = new List<Ped>();
		public static readonly List<Bullet> Bullets = new List<Bullet>();

		public static Ped[] GetAllPeds() => Peds.Where(p => p.Exists()).ToArray();

		public static float GetDistance(Vector3 origin, Vector3 destination)
		{
			float x = origin.X - destination.X, y = origin.Y - destination.Y, z = origin.Z - destination.Z;
			return (float)System.Math.Sqrt(x * x + y * y + z * z);
		}
	}

	public class Bullet
	{
		public Vector3 Position { get; set; }
		public bool FiredByPlayer { get; set; }
	}

	public struct RelationshipGroup
	{
		public RelationshipGroup(int hash) { Hash = hash; }
		public int Hash { get; }
	}

	public enum FiringPattern { Default, FullAuto }
	public enum SpeechModifier { Force }
	public enum CameraShake { SmallExplosion }
	public enum WeaponHash { Unarmed, Pistol }

	public class Ped
	{
		private bool deleted;

		public Ped() { Task = new TaskInvoker(this); }

		public string Name { get; set; }
		public Vector3 Position { get; set; }
		public bool IsDead { get; set; }
		public bool IsAlive => !IsDead;
		public bool IsHuman { get; set; } = true;
		public bool IsPersistent { get; set; }
		public bool IsInjured { get; set; }
		public bool IsShooting { get; set; }
		public bool IsInCover { get; set; }
		public bool IsFleeing { get; internal set; }
		/// <summary>Something stands between this ped and every other, so none has a clear line of sight to it.</summary>
		public bool IsOutOfSight { get; set; }
		/// <summary>The game's ped type: 6, 27 and 29 are police.</summary>
		public int PedType { get; set; } = 4;
		/// <summary>The one ped this ped fights, or null when out of combat.</summary>
		public Ped Target { get; set; }
		public int Accuracy { get; set; } = 50;
		public FiringPattern FiringPattern { get; set; }
		public bool BlockPermanentEvents { get; set; }
		public RelationshipGroup RelationshipGroup { get; set; }
		public WeaponCollection Weapons { get; } = new WeaponCollection();
		public TaskInvoker Task { get; }
		public string LastSpeech { get; private set; }

		public bool IsInCombat => Target != null;
		public bool IsInCombatAgainst(Ped target) => IsInCombat && Target == target;
		public bool Exists() => !deleted;
		public void Delete() => deleted = true;

		public void PlayAmbientSpeech(string speechName, SpeechModifier modifier)
		{
			LastSpeech = speechName;
			Console.WriteLine($"[speech] {Name}: {speechName}");
		}
	}

	public class TaskInvoker
	{
		private readonly Ped ped;

		internal TaskInvoker(Ped ped) { this.ped = ped; }

		/// <summary>The ped stops fighting and runs from the other.</summary>
		public void FleeFrom(Ped ped, int duration)
		{
			this.ped.IsFleeing = true;
			this.ped.Target = null;
		}
	}

	public class WeaponCollection
	{
		public Weapon Current { get; } = new Weapon();
	}

	public class Weapon
	{
		/// <summary>Seconds between two shots of each weapon, as the host sets them up.</summary>
		public static readonly Dictionary<WeaponHash, float> TimeBetweenShots = new Dictionary<WeaponHash, float>();

		public WeaponHash Hash { get; set; }
	}

	public static class GameplayCamera
	{
		public static bool IsShaking { get; private set; }

		public static void Shake(CameraShake shakeType, float amplitude)
		{
			IsShaking = true;
			Console.WriteLine($"[camera] {shakeType} shake, amplitude {amplitude.ToString(CultureInfo.InvariantCulture)}");
		}

		/// <summary>The host ends a shake when the game would.</summary>
		public static void StopShaking() => IsShaking = false;
	}
}

namespace GTA.Math
{
	public struct Vector3
	{
		public Vector3(float x, float y, float z) { X = x; Y = y; Z = z; }
		public float X;
		public float Y;
		public float Z;
	}
}

namespace GTA.UI
{
	public static class Notification
	{
		public static void Show(string message) => System.Console.WriteLine("[notification] " + message);
	}
}

namespace GTA.Native
{
	public enum Hash
	{
		GET_WEAPON_TIME_BETWEEN_SHOTS,
		HAS_ENTITY_CLEAR_LOS_TO_ENTITY,
		IS_BULLET_IN_AREA,
		IS_PED_DEAD_OR_DYING,
		GET_PED_TARGET_FROM_COMBAT_PED,
		GET_PED_TYPE
	}

	/// <summary>The natives this script calls, computed from the stand-in world.</summary>
	public static class Function
	{
		public static T Call<T>(Hash hash, params object[] arguments) => (T)Call(hash, arguments);

		private static object Call(Hash hash, object[] arguments)
		{
			var ped = arguments[0] as Ped;
			switch (hash)
			{
				case Hash.GET_WEAPON_TIME_BETWEEN_SHOTS:
					Weapon.TimeBetweenShots.TryGetValue((WeaponHash)arguments[0], out var seconds);
					return seconds;
				case Hash.HAS_ENTITY_CLEAR_LOS_TO_ENTITY:
					var other = (Ped)arguments[1];
					return ped.Exists() && other.Exists() && !ped.IsOutOfSight && !other.IsOutOfSight;
				case Hash.IS_BULLET_IN_AREA:
					var point = new Math.Vector3((float)arguments[0], (float)arguments[1], (float)arguments[2]);
					var playerOnly = (bool)arguments[4];
					return World.Bullets.Any(b => (b.FiredByPlayer || !playerOnly) && World.GetDistance(b.Position, point) <= (float)arguments[3]);
				case Hash.IS_PED_DEAD_OR_DYING:
					return ped.IsDead;
				case Hash.GET_PED_TARGET_FROM_COMBAT_PED:
					return ped.Target;
				case Hash.GET_PED_TYPE:
					return ped.PedType;
			}
			throw new NotSupportedException(hash.ToString());
		}
	}
}
