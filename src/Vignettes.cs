/*
 * Plays the intro videos as a menu page through a VideoPlayer drawn on the main camera's far
 * plane, with sound routed to a borrowed menu audio source. Next moves from the publisher video to
 * the developer video and then calls Done; it is triggered by a video ending or by a key press.
 * When video is disabled in PlayerPrefs, Update hands straight over to the intro.
 */
using UnityEngine;
using UnityEngine.Video;
using System.IO;

public class Vignettes : MenuPage {

    /// <summary>
    /// Starts at publisher, matching the first url set in Init.
    /// </summary>
    private string video = "publisher";
    private bool skip;
    private VideoPlayer videoSource;
    private float startTime;
    private AudioSource audioSource;

    public override void Init(Main inMain)
	{
		menuId = "Vignettes";
		requestController = false;

		base.Init(inMain);

        if (PlayerPrefs.GetInt("VideoOK", 1) == 1) {
            startTime = Time.time;

            audioSource = snd.GetMenuAudioSource();

            videoSource = content.AddComponent<VideoPlayer>();
            videoSource.playOnAwake = false;
            videoSource.renderMode = VideoRenderMode.CameraFarPlane;
            videoSource.loopPointReached += VideoFinished;
            videoSource.targetCamera = main.cam;
            videoSource.audioOutputMode = VideoAudioOutputMode.AudioSource;
            videoSource.aspectRatio = (gfx.screenXOffset > 0 ? VideoAspectRatio.Stretch : VideoAspectRatio.FitHorizontally);
            videoSource.SetTargetAudioSource(0, audioSource);
            videoSource.EnableAudioTrack(0, true);

            videoSource.url = Path.Combine(Application.streamingAssetsPath, "video/BriteRio.mp4");

            // On the first run, VideoOK is cleared before playback and set back only by Done. If
            // Done is never reached, later launches skip the videos.
            if (PlayerPrefs.GetInt("FirstTimeVideoTest", 0) == 0) {
                PlayerPrefs.SetInt("FirstTimeVideoTest", 1);
                PlayerPrefs.SetInt("VideoOK", 0);
            }
        } else {
            skip = true;
        }
        
        preferences.InactivateCRTifEnabled();
	}

    private void Next() {
        if (video == "shorty") {
            videoSource.Stop();
            videoSource.url = Path.Combine(Application.streamingAssetsPath, "video/BriteRio.mp4");
            video = "publisher";
        } else
        if (video == "publisher") {
            videoSource.Stop();
            videoSource.url = Path.Combine(Application.streamingAssetsPath, "video/ElveFenVignette.mp4");
            // Restarts the key-press guard for the new video.
            startTime = Time.time;
            video = "developer";
        } else {
            Done();
        }
    }

    private void VideoFinished(VideoPlayer inSource) {
        Next();
    }

    public override void Update (bool inUpdateControls)
	{
        if (videoSource == null || skip) {
            preferences.ReActivateCRTifEnabled();
            mainMenu.StartIntro();
            return;
        }

		// Starts playback, and starts it again after Next stops the player and sets a new url.
		if (!videoSource.isPlaying) {
            videoSource.Play();
        }
    }

    public override bool ClickAnykey() {
        // Key presses in the first 0.8 s of a video, or while the page status is not show, are not
        // consumed.
        if (Time.time < startTime + 0.8f) {
            return false;
        }
        if (status != "show") {
            return false;
        }
        Next();
        return true;
    }
    
    public void Done() {
        if (videoSource != null) {
            if (videoSource.isPlaying) {
                videoSource.Stop();
            }
            UnityEngine.Object.Destroy(videoSource);
            videoSource = null;
        }
        PlayerPrefs.SetInt("VideoOK", 1);
        preferences.ReActivateCRTifEnabled();
        mainMenu.StartIntro();
    }

    public override void Kill()
    {
        // Returns the borrowed audio source and detaches the audio track before destroying the
        // player.
        if (audioSource != null) {
            snd.ReturnMenuLoop(audioSource);
            audioSource = null;
        }
        if (videoSource != null) {
            videoSource.EnableAudioTrack(0, false);
            videoSource.SetTargetAudioSource(0, null);
            UnityEngine.Object.Destroy(videoSource);
            videoSource = null;
        }
        
        base.Kill();
    }
}
