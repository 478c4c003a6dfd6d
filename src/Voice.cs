/*
 * Adds a playing voice AudioSource to an emoticon. Outside code assigns the source. It is handed
 * back to a sound pool when it stops playing, when the emoticon stops, or when it is killed.
 * voiceLayer decides which pool receives it.
 */
using UnityEngine;

public class Voice : Emoticon{

    public AudioSource source;
    public string asyncPath;
    public bool voiceLayer;

	public Voice(Main inMain, float inX = 0f, float inY = -40f, string inVer = "!", Sprite inPortraitSprite = null, int inPortraitLocation = 2) : base(inMain, inX, inY, inVer, inPortraitSprite, inPortraitLocation) {
	}

	public Voice(Main inMain, GameObject inObject, float inX = 0f, float inY = -40f, string inVer = "!", Sprite inPortraitSprite = null, int inPortraitLocation = 2) : base(inMain, inObject, inX, inY, inVer, inPortraitSprite, inPortraitLocation) {
	}

	public Voice(Main inMain, Enemy2 inObject, Sprite inPortraitSprite = null, int inPortraitLocation = 2) : base(inMain, inObject, inPortraitSprite, inPortraitLocation){
	}

	public bool IsPlaying() {
		if(source == null) { return false; }
		return source.isPlaying;
	}

	public override bool FrameEvent() {

		if (source != null && !source.isPlaying) {
			StopVoice();
		}

		// The object stays alive while the base emoticon reports true or a voice source is still
		// held, using Unity's object-to-bool check.
		return base.FrameEvent() || source;
	}

	public override void Stop() {
		StopVoice();
		base.Stop();
	}

    /// <summary>
    /// Hides only the emoticon and leaves any voice playing.
    /// </summary>
    public void HideEmoticon() {
        base.Stop();
    }

	public override void Kill() {
		StopVoice();
		base.Kill();
	}

	public void StopVoice() {
        // Set voiceLayer before the source is returned, since it decides which pool the source
        // goes back to.
        if (voiceLayer) {
            main.snd.ReturnVoicesLoop(source, true);
        } else {
            main.snd.ReturnEnemyLoop(source, true);
        }
		source = null;
	}


}
