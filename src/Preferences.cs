/*
 * Wraps PlayerPrefs so that writes are dropped until LoadSettings has run, tracks unsaved changes,
 * and writes them to disk only through SaveCheck. LoadSettings reads each known key only if it
 * exists, so a missing key leaves that subsystem as it was; vsync is the exception and falls back
 * to off.
 */
using UnityEngine;

public class Preferences {
	public Main main;

	/// <summary>
	/// Set only by LoadSettings; until then SetFloat, SetInt and SetString do nothing.
	/// </summary>
	public bool preferencesInitialized;
	public bool settingsChanged;

	public Preferences(Main inMain) {
		main = inMain;
	}

	/// <summary>
	/// PlayerPrefs.Save runs only here, so changes reach disk only when something calls SaveCheck
	/// after a change.
	/// </summary>
	public void SaveCheck() {
		if (settingsChanged && preferencesInitialized) {
			PlayerPrefs.Save ();
			settingsChanged = false;
		}
	}

	public void SetFloat(string inKey, float inValue) {
		if (preferencesInitialized) {
			PlayerPrefs.SetFloat (inKey, inValue);
			settingsChanged = true;
		}
	}

	public void SetInt(string inKey, int inValue) {
		if (preferencesInitialized) {
			PlayerPrefs.SetInt (inKey, inValue);
			settingsChanged = true;
		}
	}

	public void SetString(string inKey, string inValue) {
		if (preferencesInitialized) {
			PlayerPrefs.SetString (inKey, inValue);
			settingsChanged = true;
		}
	}

	/// <summary>
	/// Unlike the setters, this is not gated on initialization.
	/// </summary>
	public void DeleteKey(string inKey) {
		PlayerPrefs.DeleteKey (inKey);
		settingsChanged = true;
	}


	/// <summary>
	/// For a missing key, PlayerPrefs returns 0, 0 or an empty string.
	/// </summary>
	public float GetFloat(string inKey) {
		return PlayerPrefs.GetFloat (inKey);
	}

	public int GetInt(string inKey) {
		return PlayerPrefs.GetInt (inKey);
	}

	public string GetString(string inKey) {
		return PlayerPrefs.GetString (inKey);
	}

	public bool HasKey(string inKey) {
		return PlayerPrefs.HasKey (inKey);
	}

	public void LoadSettings() {
		// Set first, so setter calls made from here on, including any from the calls below, take
		// effect.
		preferencesInitialized = true;

		// A stored language wins; otherwise the default is loaded only if no language is loaded
		// yet.
		if( HasKey("Language") ) {
			main.gameText.Load(GetString("Language"));
		} else if( !main.gameText.loaded ) {
			main.gameText.LoadDefaultLanguage();
		}

		if (HasKey ("subtitles")) {
			// Flags are stored as ints: 1 means on, and any other value means off.
			main.gameText.subtitles = GetInt("subtitles") == 1;
		}

		if( HasKey("MusicVolume") ) {
			main.snd.SetBaseMusicVolume(GetFloat("MusicVolume"));
		}
		if( HasKey("SoundVolume") ) {
			main.snd.SetBaseSoundVolume(GetFloat("SoundVolume"));
		}

		if( HasKey("playcopyrightedmusic") ) {
			main.snd.copyrightedMusic = GetInt ("playcopyrightedmusic") == 1;
		}
		if( HasKey("AutoCover") ) {
			main.gameData.SetAutoControl(GetInt("AutoCover") == 1);
		}
		if( HasKey("gore") ) {
			main.gfx.gore = GetInt ("gore");
		}
		if( HasKey("cameraShake") ) {
			main.gfx.cameraShake = GetFloat("cameraShake");
		}
		if( HasKey("crtEnabled") ) {
			main.GetComponent<StandaloneCRTEffect>().enabled = (PlayerPrefs.GetInt ("crtEnabled") == 1);
		}
		
		if( HasKey("rumble1") ) {
			main.gamepad.SetRumble(1,GetInt("rumble1"));
		}
		if( HasKey("rumble2") ) {
			main.gamepad.SetRumble(2,GetInt("rumble2"));
		}
		
		// Keys ending in _p0 pass true as the first argument and keys ending in _p1 pass false.
		if( HasKey("FIRE_p0") ) {
			main.gamepad.AssignFireButton(true,GetString("FIRE_p0"), false);
		}
		if( HasKey("ACTION_p0") ) {
			main.gamepad.AssignActionButton(true,GetString("ACTION_p0"), false);
		}
		if( HasKey("JUMP_p0") ) {
			main.gamepad.AssignJumpButton(true,GetString("JUMP_p0"), false);
		}
		if( HasKey("THROW_p0") ) {
			main.gamepad.AssignThrowButton(true,GetString("THROW_p0"), false);
		}
		if( HasKey("DASH_p0") ) {
			main.gamepad.AssignDashButton(true,GetString("DASH_p0"), false);
		}
		if( HasKey("FIRE_p1") ) {
			main.gamepad.AssignFireButton(false,GetString("FIRE_p1"), false);
		}
		if( HasKey("ACTION_p1") ) {
			main.gamepad.AssignActionButton(false,GetString("ACTION_p1"), false);
		}
		if( HasKey("JUMP_p1") ) {
			main.gamepad.AssignJumpButton(false,GetString("JUMP_p1"), false);
		}
		if( HasKey("THROW_p1") ) {
			main.gamepad.AssignThrowButton(false,GetString("THROW_p1"), false);
		}
		if( HasKey("DASH_p1") ) {
			main.gamepad.AssignDashButton(false,GetString("DASH_p1"), false);
		}
		if( HasKey("START_p0") ) {
			main.gamepad.AssignStartButton(true,GetString("START_p0"), false);
		}
		if( HasKey("BACK_p0") ) {
			main.gamepad.AssignBackButton(true,GetString("BACK_p0"), false);
		}
		if( HasKey("START_p1") ) {
			main.gamepad.AssignStartButton(false,GetString("START_p1"), false);
		}
		if( HasKey("BACK_p1") ) {
			main.gamepad.AssignBackButton(false,GetString("BACK_p1"), false);
		}


		// A stored 1 gives vSyncCount 1; any other value, or no key, gives 0. It is assigned only
		// when it differs.
		if( HasKey("vsync")) {
			if (GetInt("vsync") == 1) {
				if( QualitySettings.vSyncCount != 1 ) {
					QualitySettings.vSyncCount = 1;
				}
			} else {
				if( QualitySettings.vSyncCount != 0 ) {
					QualitySettings.vSyncCount = 0;
				}
			}
		} else {
			if( QualitySettings.vSyncCount != 0 ) {
				QualitySettings.vSyncCount = 0;
			}
		}

		// Runs whether or not a language key was found.
		main.mainMenu.LanguageUpdated ();
	}
	
	/// <summary>
	/// Disables the CRT effect only while the stored setting is on; ReActivateCRTifEnabled
	/// re-enables it under the same condition.
	/// </summary>
	public void InactivateCRTifEnabled() {
		if( HasKey("crtEnabled") ) {
			if (PlayerPrefs.GetInt ("crtEnabled") == 1) {
				StandaloneCRTEffect tCRT = main.GetComponent<StandaloneCRTEffect>();
				if (tCRT.enabled) {
					tCRT.enabled = false;
				}
			}
		}
	}
	
	public void ReActivateCRTifEnabled() {
		if( HasKey("crtEnabled") ) {
			if (PlayerPrefs.GetInt ("crtEnabled") == 1) {
				StandaloneCRTEffect tCRT = main.GetComponent<StandaloneCRTEffect>();
				if (!tCRT.enabled) {
					tCRT.enabled = true;
				}
			}
		}
	}
}
