/*
 * Counts down in game time. Waiting again before the end adds to the remaining time instead of
 * restarting it, and at the exact end time neither IsWaiting nor Ended holds.
 */
using GTA;

namespace RealisticShootouts
{
	public class GameTimer
	{
        private int endTime;

		public GameTimer()
        {

		}

		public GameTimer(int ms)
        {
			Wait(ms);
        }

		public void Wait(int ms)
		{
			if (IsWaiting)
			{
				endTime += ms;
				return;
			}
			endTime = Game.GameTime + ms;
		}

		public void Reset()
        {
			endTime = Game.GameTime;
		}

        public bool IsWaiting { get => Game.GameTime < endTime; }

		public bool Ended { get => Game.GameTime > endTime; }
    }
}
