// Stand-in for NAudio's Windows sound device (winmm and the ACM MP3 decoder), used where Windows is not:
// not the real library, and it plays nothing. It opens the file as the real reader does and shows on the
// console when a file starts and stops playing, with its volume.
using System;
using System.Globalization;
using System.IO;

namespace NAudio.Wave
{
	public enum PlaybackState { Stopped, Playing }

	public class StoppedEventArgs : EventArgs { }

	public class AudioFileReader : IDisposable
	{
		private readonly Stream stream;

		public AudioFileReader(string fileName)
		{
			var path = fileName.Replace('\\', Path.DirectorySeparatorChar);
			FileName = Path.GetFileName(path);
			stream = File.OpenRead(path);
		}

		public string FileName { get; }
		public float Volume { get; set; } = 1f;
		public long Position { get => stream.Position; set => stream.Position = value; }

		public void Dispose() => stream.Dispose();
	}

	public class WaveOutEvent : IDisposable
	{
		private AudioFileReader reader;

		public PlaybackState PlaybackState { get; private set; }
		public event EventHandler<StoppedEventArgs> PlaybackStopped;

		public void Init(AudioFileReader waveProvider) => reader = waveProvider;

		public void Play()
		{
			PlaybackState = PlaybackState.Playing;
			Show("playing");
		}

		public void Stop()
		{
			if (PlaybackState == PlaybackState.Stopped) return;
			PlaybackState = PlaybackState.Stopped;
			Show("stopped");
			PlaybackStopped?.Invoke(this, new StoppedEventArgs());
		}

		public void Dispose() { }

		private void Show(string what) => Console.WriteLine($"[sound] {reader.FileName} {what}, volume {reader.Volume.ToString(CultureInfo.InvariantCulture)}");
	}
}
