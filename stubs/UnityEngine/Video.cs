// Stands in for the Unity engine: the video player. There is no video here: a played clip is prepared and
// reaches its end in the next frame, raising loopPointReached as a finished video does.
namespace UnityEngine.Video
{
	public enum VideoRenderMode { CameraFarPlane = 0, CameraNearPlane = 1, RenderTexture = 2, MaterialOverride = 3, APIOnly = 4 }

	public enum VideoAspectRatio { NoScaling = 0, FitVertically = 1, FitHorizontally = 2, FitInside = 3, FitOutside = 4, Stretch = 5 }

	public enum VideoAudioOutputMode { None = 0, AudioSource = 1, Direct = 2, APIOnly = 3 }

	public sealed class VideoPlayer : Behaviour
	{
		public delegate void EventHandler(VideoPlayer source);

		bool playing;
		int playFrame;

		public event EventHandler loopPointReached;

		public string url { get; set; }

		public VideoRenderMode renderMode { get; set; }

		public Camera targetCamera { get; set; }

		public VideoAspectRatio aspectRatio { get; set; } = VideoAspectRatio.FitVertically;

		public VideoAudioOutputMode audioOutputMode { get; set; } = VideoAudioOutputMode.Direct;

		public bool playOnAwake { get; set; } = true;

		public bool isPlaying { get { return playing; } }

		public void Play()
		{
			playing = true;
			playFrame = Time.frameCount;
			if (!Host.videoPlayers.Contains(this)) Host.videoPlayers.Add(this);
		}

		public void Stop() { playing = false; }

		public void EnableAudioTrack(ushort trackIndex, bool enabled) { }

		public void SetTargetAudioSource(ushort trackIndex, AudioSource source) { }

		/// <summary>Called by the frame loop: a playing video ends one frame after Play.</summary>
		internal void Advance()
		{
			if (destroyed || go == null || go.destroyed) { Host.videoPlayers.Remove(this); return; }
			if (!playing || Time.frameCount <= playFrame || !enabled || !go.activeInHierarchy) return;
			playing = false;
			loopPointReached?.Invoke(this);
		}
	}
}
