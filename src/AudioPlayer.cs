/*
 * Plays one audio file through NAudio. The output device and file reader open on the first play,
 * and both are released when playback stops. When a stop happens while Loop is set, the file
 * rewinds and plays again; otherwise everything is disposed so the next play starts fresh.
 */
using NAudio.Wave;

namespace RealisticShootouts
{
    public class AudioPlayer
    {
        private WaveOutEvent outputDevice;
        private AudioFileReader audioFile;

		public bool Loop { get; set; }

        public float Volume
        {
			get
			{
                if (audioFile != null) return audioFile.Volume;
				return 0;
			}
			set
			{
                if (audioFile != null)
				{
                    audioFile.Volume = value;
				}
            }
        }

        public bool IsPlaying
        {
            get
            {
				if (outputDevice != null)
				{
                    return outputDevice.PlaybackState == PlaybackState.Playing;
				}
				return false;
            }
        }

		public void PlayAudio(string fileName)
		{
			if (outputDevice == null)
			{
				outputDevice = new WaveOutEvent();
				outputDevice.PlaybackStopped += OnPlaybackStopped;
			}
			// While a file is still loaded, later calls resume that file and fileName is not read.
			if (audioFile == null)
			{
				audioFile = new AudioFileReader(fileName);
				outputDevice.Init(audioFile);
			}
			outputDevice.Play();
		}

        public void Stop()
        {
			if (outputDevice != null)
			{
				// Loop is cleared first so the stopped handler disposes everything instead of
				// restarting playback.
				Loop = false;
				outputDevice.Stop();
			}
		}

		private void OnPlaybackStopped(object sender, StoppedEventArgs args)
		{
            if (Loop && audioFile != null)
			{
                audioFile.Position = 0;
				outputDevice.Play();
                return;
			}

			outputDevice.Dispose();
			outputDevice = null;
			audioFile.Dispose();
			audioFile = null;
		}
	}
}
