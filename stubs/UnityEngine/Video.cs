// Stand-in for Unity's VideoPlayer: reads the file's length through TagLibSharp and plays by the frame clock, no picture or sound.
using System;

namespace UnityEngine.Video
{
	public enum VideoRenderMode { CameraNearPlane, RenderTexture }
	public enum VideoAudioOutputMode { AudioSource }

	public class VideoPlayer : Behaviour
	{
		public delegate void EventHandler(VideoPlayer source);
		public delegate void ErrorEventHandler(VideoPlayer source, string message);
		public event EventHandler prepareCompleted, loopPointReached;
		public event ErrorEventHandler errorReceived;

		public string url;
		public bool playOnAwake, isLooping, skipOnDrop;
		public VideoRenderMode renderMode;
		public VideoAudioOutputMode audioOutputMode;
		public ushort controlledAudioTrackCount;
		public RenderTexture targetTexture;
		public double time;
		double length;
		bool directAudioMute;
		AudioSource audioSource;

		public bool isPrepared { get; private set; }
		public bool isPlaying { get; private set; }
		public bool canSetTime => true;
		public bool canSetSkipOnDrop => true;
		public float frameRate => 30f;
		public ulong frameCount => (ulong)(length * frameRate);

		public long frame
		{
			get => (long)(time * frameRate);
			set => time = value / frameRate;
		}

		/// <summary>
		/// Prepares within the call, so prepareCompleted or errorReceived fires before Prepare
		/// returns. Unity's preparation finishes later.
		/// </summary>
		public void Prepare()
		{
			isPrepared = isPlaying = false;
			time = 0;
			try
			{
				using (var file = TagLib.File.Create(url))
				{
					length = file.Properties.Duration.TotalSeconds;
				}
			}
			catch (Exception e)
			{
				errorReceived?.Invoke(this, e.Message);
				return;
			}
			isPrepared = true;
			prepareCompleted?.Invoke(this);
		}

		/// <summary>
		/// Does nothing unless the player is prepared. Unity's Play prepares first and then plays.
		/// </summary>
		public void Play() => isPlaying = isPrepared;
		public void Pause() => isPlaying = false;

		public void Stop()
		{
			isPlaying = isPrepared = false;
			time = 0;
		}

		public void SetDirectAudioMute(ushort track, bool mute) => directAudioMute = mute;
		public void SetTargetAudioSource(ushort track, AudioSource source) => audioSource = source;
		public AudioSource GetTargetAudioSource(ushort track) => audioSource;

		// At the end: loopPointReached, then from the start again when looping, else stopped.
		void Update()
		{
			if (isPlaying && (time += Time.deltaTime) >= length)
			{
				time = 0;
				isPlaying = isLooping;
				loopPointReached?.Invoke(this);
			}
		}
	}
}
