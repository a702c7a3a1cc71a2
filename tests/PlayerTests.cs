using GTA;
using GTA.Math;
using RealisticShootouts;
using Xunit;

public class PlayerTests : Host
{
	[Fact]
	public void IncomingFireWhileHoldingFireShakesTheCameraAndTheHeartbeatLastsWhileStressed()
	{
		var main = new Main();
		World.Bullets.Add(new Bullet { Position = new Vector3(3, 0, 0) });
		Player.IsShooting = true;
		Run(main, 100);
		Player.IsShooting = false;
		// After a shot the player counts as shooting for the pistol's 0.3 s between shots.
		Run(main, 200);
		Assert.False(GameplayCamera.IsShaking);

		Run(main, 100);
		Assert.True(GameplayCamera.IsShaking);
		Assert.Contains("heartbeat.mp3 playing", Screen.ToString());
		for (var shake = 0; shake < 2; shake++)
		{
			GameplayCamera.StopShaking();
			Run(main, 100);
		}

		// Stress is capped at 1 and falls by 0.005 a step: 200 steps of 200 ms frames.
		World.Bullets.Clear();
		Run(main, 35000);
		Assert.DoesNotContain("heartbeat.mp3 stopped", Screen.ToString());
		Run(main, 10000);
		Assert.Contains("heartbeat.mp3 stopped", Screen.ToString());
	}

	[Fact]
	public void WaitingAgainExtendsTheWaitAndItsEndIsStrict()
	{
		var timer = new GameTimer(100);
		Game.GameTime += 50;
		timer.Wait(100);
		Game.GameTime += 149;
		Assert.True(timer.IsWaiting);
		Game.GameTime += 1;
		Assert.False(timer.IsWaiting || timer.Ended);
		Game.GameTime += 1;
		Assert.True(timer.Ended);
	}
}
