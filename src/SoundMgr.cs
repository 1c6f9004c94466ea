/*
 * Keeps named AudioSources for music and sound effects, each on its own child GameObject with a
 * clip loaded from Resources under newSound/. Callers load a name once with LoadMusic or
 * LoadSound, then play, stop or adjust it by name, with the sound table checked before the music
 * table. On/off switches are stored in PlayerPrefs and set the volume applied when a clip plays.
 */
using UnityEngine;
using System.Collections.Generic;

public class SoundMgr : Singleton<SoundMgr>
{
    public static new SoundMgr Instance
    {
		get { return mInstance; }
		set { mInstance = value;}
    }

    private Dictionary<string, AudioSource> myAudioDic = new Dictionary<string, AudioSource>();
    private Dictionary<string, AudioSource> myMusicDic = new Dictionary<string, AudioSource>();

    private bool audio = true;
    private bool music = true;

    private float audioVol = 1.0f;
    private float musicVol = 1.0f;
	
	public void StopAllSound() {
		// Stops every registered source in both tables without changing the on/off switches.
		foreach (KeyValuePair<string, AudioSource> entry in myMusicDic) {
            entry.Value.Stop();
        }
		foreach (KeyValuePair<string, AudioSource> entry in myAudioDic) {
            entry.Value.Stop();
        }
	}
	
	void Awake() {
		// Restores the saved switches, defaulting to on. The setters also write the flags back.
		int musicFlag = PlayerPrefs.GetInt("musicFlag", 1);
		if(musicFlag == 1) {
			Instance.SetMusicOn(true);
		}
		else {
			Instance.SetMusicOn(false);
		}
		int voiceFlag = PlayerPrefs.GetInt("voiceFlag", 1);
		if(voiceFlag == 1) {
			Instance.SetAudioOn(true);
		}
		else {
			Instance.SetAudioOn(false);
		}
	}
	
	// 载入背景音乐
    public void LoadMusic(string name)
    {
        if (!myMusicDic.ContainsKey(name))
        {
            GameObject musicGameObject;
            musicGameObject = new GameObject("Audio:" + name);
            musicGameObject.transform.parent = transform;
			AudioSource source = musicGameObject.AddComponent<AudioSource>();
			source.clip = Resources.Load("newSound/" + name) as AudioClip;
			// A name whose clip does not load is not registered, so later play, stop or volume
			// calls with it do nothing.
			if(source.clip != null) myMusicDic.Add(name, source);
        }
    }

    // 载入音效
    public void LoadSound(string name)
    {
        if (!myAudioDic.ContainsKey(name))
        {
            GameObject soundGameObject;
            soundGameObject = new GameObject("Audio:" + name);
            soundGameObject.transform.parent = transform;
			AudioSource source = soundGameObject.AddComponent<AudioSource>();
			source.clip = Resources.Load("newSound/" + name) as AudioClip;
			if(source.clip != null) myAudioDic.Add(name, source);
        }
    }

    // 播放某个音频
    public void PlaySound(string name, bool loop = false)
    {
        // A name in the sound table is never looked up as music, even when sound is off. Playing
        // sets loop and the current on/off volume.
        if (myAudioDic.ContainsKey(name) && audio)
        {
            myAudioDic[name].Play();
            myAudioDic[name].loop = loop;
            myAudioDic[name].volume = audioVol;
        }
        else if (myMusicDic.ContainsKey(name) && music)
        {
            myMusicDic[name].Play();
            myMusicDic[name].loop = loop;
            myMusicDic[name].volume = musicVol;
        }
    }

    // 暂停某个音频
    public void StopSound(string name)
    {
        if (myAudioDic.ContainsKey(name))
        {
            myAudioDic[name].Stop();
        }
        else if (myMusicDic.ContainsKey(name))
        {
            myMusicDic[name].Stop();
        }
    }

    // 修改音量
    public void SetVol(string name, float vol)
    {
        // The given volume is scaled by the on/off volume, so with that channel off any value
        // gives 0.
        if (myAudioDic.ContainsKey(name))
        {
            myAudioDic[name].volume = vol*audioVol;
        }
        else if (myMusicDic.ContainsKey(name))
        {
            myMusicDic[name].volume = vol*musicVol;
        }
    }

    // 音乐开关
    public void SetMusicOn(bool _on)
    {
        music = _on;
		PlayerPrefs.SetInt("musicFlag", _on ? 1 : 0);
		
		// Turning music off mutes existing music sources without stopping them, and PlaySound then
		// skips music entirely.
		musicVol = music ? 1.0f : 0;
        foreach (KeyValuePair<string, AudioSource> entry in myMusicDic)
        {
            entry.Value.volume = musicVol;
        }  
    }

    // 音效开关
    public void SetAudioOn(bool _on)
    {
        audio = _on;
		PlayerPrefs.SetInt("voiceFlag", _on ? 1 : 0);
		
		audioVol = audio ? 1.0f : 0;
        // Turning sound off stops and mutes every effect and sets NGUI's UI sound volume to 0.
        // Turning it on only restores NGUI's volume, since effects get audioVol on their next
        // PlaySound.
        if (!audio)
        {
			foreach (KeyValuePair<string, AudioSource> entry in myAudioDic)
	        {
	            entry.Value.Stop();
				entry.Value.volume = audioVol;
	        }
			
			NGUITools.soundVolume = 0;
        }else{
			NGUITools.soundVolume = 1.0f;
		}
    }
}
