/*
 * Gives the player feedback when bullets pass close while they are not firing: a camera shake, a
 * rise in stress, and a looping heartbeat whose volume follows stress. Stress then decays in small
 * steps, and the heartbeat stops once stress reaches zero.
 */
using System;
using System.Globalization;
using GTA;
using GTA.Math;
using GTA.Native;

namespace RealisticShootouts
{
	static class Player
	{
		private static readonly float shakeAmplitude = float.Parse(Main.Configuration.GetValue<string>("PLAYER", "ShakeAmplitude", "0.075"), CultureInfo.InvariantCulture);
		private static readonly float supressionRadius = float.Parse(Main.Configuration.GetValue<string>("PLAYER", "SupressionRadius", "5.0"), CultureInfo.InvariantCulture);

		private static AudioPlayer heartbeat = new AudioPlayer();

		private static GameTimer stressTimer = new GameTimer();
		private static float stress = 0;

		private static GameTimer shotTimer = new GameTimer();

		public static bool IsShooting { 
			get
			{
				// Reading this has a side effect: a detected shot starts a timer of the weapon's
				// time between shots, so 0.1 s gives 100 ms during which the player counts as
				// shooting.
				if (shotTimer.IsWaiting) return true;
                var ped = Game.Player.Character;
                if (ped.IsShooting)
				{
					var fireRate = (int)(Function.Call<float>(Hash.GET_WEAPON_TIME_BETWEEN_SHOTS, ped.Weapons.Current.Hash) * 1000);
					shotTimer = new GameTimer(fireRate);
					return true;
                }
				return false;
			} 
		}

		public static bool IsSupressed
		{
			get
			{
				var position = Game.Player.Character.Position;
				return Function.Call<bool>(Hash.IS_BULLET_IN_AREA, position.X, position.Y, position.Z, supressionRadius, false);
			}
		}

		public static void Process()
		{
            if (!GameplayCamera.IsShaking && !IsShooting && IsSupressed)
			{
				GameplayCamera.Shake(CameraShake.SmallExplosion, shakeAmplitude);

				stress += 0.5f;
				stress = Math.Min(1, stress);
				stressTimer.Wait(100);

                if (!heartbeat.IsPlaying)
				{
                    heartbeat.PlayAudio("scripts\\RealisticShootouts\\heartbeat.mp3");
					heartbeat.Loop = true;
                    // Volume is set after PlayAudio because setting it is ignored while no file is
                    // loaded.
                    heartbeat.Volume = stress;
                }
			}
			if (stress > 0 && stressTimer.Ended)
			{
				// This runs every 100 ms, so full stress of 1 fades to zero in about 20 seconds.
				stress -= 0.005f;
				stress = Math.Max(0f, stress);
				stressTimer.Wait(100);

				if (heartbeat.IsPlaying)
				{
					heartbeat.Volume = stress;
				}
			}
			else if (stress == 0 && heartbeat.IsPlaying) {
				heartbeat.Stop();
			}
		}
	}
}
