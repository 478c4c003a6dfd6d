/*
 * Base for scripted scenes, which stay active and enable the skip button on creation. FrameEvent
 * polls the button until an outro or skip starts. A skip unpauses the game, fades for 30 frames
 * while raising introSource's volume, then calls Finish, fades back over 40 frames and releases
 * the audio source. StartOutro instead disables skipping and, unless told not to, unpauses.
 */
using UnityEngine;

public class CineMaticBase : GeneralObject {


    protected Easing camEaseX;
    protected Easing camEaseY;
    protected Vector2 camPos;


    protected string status;

    protected int time;

    protected bool outro;
    protected bool skip;
    protected int outroTime;
    protected int skipTime;

    protected AudioSource introSource;

    public CineMaticBase(Main inMain)
    {
        SetGeneralVars(inMain, 250, 250);
        keepActive = true;
        os.hud.skipButton.Enable();
    }

    protected void ReturnIntroSource(){
        if (introSource == null){
            return;
        }
        // The source is routed back to the effects mixer group before it is returned to the pool.
        introSource.outputAudioMixerGroup = snd.effectsGroup;
        snd.ReturnEnemyLoop(introSource);
        introSource = null;
    }
    public virtual void StartOutro(bool skipUnpauseGame = false){
        outro = true;
        os.hud.skipButton.Disable();
        if (!skipUnpauseGame){
        	os.UnPauseGame();
        }
		camPos = os.GetCamValues(1, 0, 0, false, 1, -1);
    }
    public virtual void DoOutro(){
        outroTime++;
		camPos = os.GetCamValues(1, 0, 0, false, 1, -1);
    }

	public virtual void StartSkip(){
		skip = true;
		os.UnPauseGame();
	}
	
	public virtual void DoSkip(){
		skipTime++;
        if (introSource != null){
            introSource.volume = skipTime / 30f;
        }
		if (skipTime == 1){
			main.GetFade().FadeIn(null, 30, 0);
		}
		if (skipTime == 30){
			Finish();
			main.GetFade().FadeOut(null, 40, 0);
            ReturnIntroSource();
		}
	}
	
	public virtual void Finish(){
		os.hud.ClearPortraits();
	}

	public override bool FrameEvent ()
	{
		if (!outro && !skip && os.hud.skipButton.FrameEvent()){
			StartSkip();
		}
		if (skip){
			DoSkip();
		} else if (outro){
			DoOutro();
		}
		return isOK;
	}

    public override void Kill ()
    {
        ReturnIntroSource();
        base.Kill ();
    }
}
