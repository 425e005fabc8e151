/*
 * Keeps registries of FMOD-based sound events, emitters and music events so they can be stopped or
 * re-volumed in bulk. It also has helpers that spawn temporary GameObjects carrying AudioSources
 * for one-off clips. The single instance is created by the static field. Sound events and emitters
 * share the sound operations, while music events have their own. Registration is manual: add and
 * remove calls maintain the lists, and the stop methods also drop what they stop.
 */
using UnityEngine;
using System.Collections.Generic;
using FrameWork;
using FMODUnity;

public class AudioManager {
	public AudioSource m_AudioMgr;
	public List<SoundEvent> soundEventList;
    public List<StudioEventEmitter> emitterList;
	public List<SoundEvent> musicEventList;

    /// <summary>
    /// Created when the class is first used; the private constructor prevents any other instances.
    /// </summary>
    public static readonly AudioManager instance = new AudioManager();

    private AudioManager() {
        init();
    }
	public void init(){
		soundEventList = new List<SoundEvent>();
        emitterList = new List<StudioEventEmitter>();
		musicEventList = new List<SoundEvent>();
	}

    private AudioClip playClip;
    private string curMusicName = string.Empty;
    public void PlayBG(string fileName) {
        if (!fileName.Equals(curMusicName)) { 
        }
    }
	public void addSoundEvent(SoundEvent ev){
		soundEventList.Add(ev);
	}

    public void addSoundEvent(StudioEventEmitter ev)
    {
        emitterList.Add(ev);
    }

	public void addMusicEvent(SoundEvent ev){
		musicEventList.Add(ev);
	}

	public void removeSoundEvent(SoundEvent ev){
		soundEventList.Remove (ev);
	}

    public void removeSoundEvent(StudioEventEmitter ev)
    {
        emitterList.Remove(ev);
    }

    public void stopSound(SoundEvent sound)
    {
        sound.stop();
        soundEventList.Remove(sound);
    }

    public void stopSound(StudioEventEmitter sound)
    {
        sound.Stop();
        emitterList.Remove(sound);
    }
	public void stopAllSound(){
		// Iterating from the end lets RemoveAt run inside the loop without shifting entries not
		// yet visited; both lists end up empty.
		for (int i = soundEventList.Count - 1; i >= 0; i--) {
			soundEventList[i].stop();
			soundEventList.RemoveAt(i);
		}

        for (int i = emitterList.Count - 1; i >= 0; i--)
        {
            emitterList[i].Stop();
            emitterList.RemoveAt(i);
        }
	}
	public void stopAllMusic(){
		for (int i = musicEventList.Count - 1; i >= 0; i--) {
			musicEventList[i].stop();
			musicEventList.RemoveAt(i);
		}
	}
	/// <summary>
	/// Only items registered at the time of the call are changed; nothing stores the volume for
	/// items added later.
	/// </summary>
	public void changeAllSoundVolume(float volume){
        for (int i = soundEventList.Count - 1; i >= 0; i--)
        {
			soundEventList[i].setVolume(volume);
		}

        for (int i = emitterList.Count - 1; i >= 0; i--)
        {
			emitterList[i].SetVolume(volume);
		}
		
	}
	public void changeAllMusicVolume(float volume){
        for (int i = musicEventList.Count - 1; i >= 0; i--)
        {
			musicEventList[i].setVolume(volume);
		}
		
	}
	//	背景音乐
	public void PlayBG(AudioClip m_PlayClip) {
		m_AudioMgr.clip = m_PlayClip;
		m_AudioMgr.Play ();
	}

	// 停止背景音乐
	public void StopBG(){
		m_AudioMgr.Stop ();
        curMusicName = string.Empty;
	}
	

	/// <summary>
	/// 在指定的位置播放
	/// </summary>
	/// <param name="clip">音频文件</param>
	/// <param name="emitter">父物体</param>
	/// <param name="loop">是否循环</param>
	/// <returns></returns>
	public AudioSource Play(AudioClip clip, Transform emitter, bool loop)
	{
		return Play (clip, emitter, 1f, 1f, loop);
	}
	/// <summary>
	/// //在指定的地点播放
	/// </summary>
	/// <param name="clip">音频文件</param>
	/// <param name="emitter">父物体</param>
	/// <param name="volume">音量</param>
	/// <param name="loop">是否循环</param>
	/// <returns></returns>
	public AudioSource Play(AudioClip clip, Transform emitter, float volume, bool loop){
		return Play (clip, emitter, volume, 1f, loop);
	}
	/// <summary>
	/// 在指定的地点播放
	/// </summary>
	/// <param name="clip">音频文件</param>
	/// <param name="emitter">父物体</param>
	/// <param name="volume">音量</param>
	/// <param name="pitch"></param>
	/// <param name="loop">是否循环</param>
	/// <returns></returns>
	public AudioSource Play(AudioClip clip, Transform emitter, float volume,float pitch, bool loop){
		// The object is named after the clip and parented to emitter, so it follows emitter and is
		// destroyed along with it.
		GameObject go = new GameObject("Audio:" + clip.name);
		go.transform.position = emitter.position;
		go.transform.parent = emitter;

		AudioSource source = go.AddComponent<AudioSource> ();
		source.clip = clip;
		source.volume = volume;
		source.pitch = pitch;
		source.loop = loop;

		// Non-looping objects are destroyed after clip.length seconds; looping ones stay until the
		// caller or their parent destroys them.
		if (!loop)
			GameObject.Destroy (go,clip.length );

		return source;
	}

	public AudioSource Play(AudioClip clip, bool loop)
	{
		// Unity's bool conversion rejects null or destroyed clips and returns null without
		// creating an object, which also covers a failed Resources.Load in PlayBackground and
		// PlayWin.
		if (clip) {
			return Play (clip, Vector3.zero, 1f, 1f, loop);
		}
		return null;

	}

	public AudioSource Play(AudioClip clip, Vector3 point, float volume, bool loop)
	{
		return Play(clip, point, volume, 1f, loop);
	}

	public AudioSource Play(AudioClip clip, Vector3 point, float volume, float pitch, bool loop)
	{
		GameObject go = new GameObject("Audio:" + clip.name);
		go.transform.position = point;

		AudioSource source = go.AddComponent<AudioSource>();
		source.clip = clip;
		source.volume = volume;
		source.pitch = pitch;
		source.loop = loop;
		source.Play();

		if (!loop)
			GameObject.DestroyObject(go, clip.length);

		return source;
	}

	public void PlayBackground()
	{
		// Loads the clip from a Resources folder path and plays it looping at the world origin
		// with volume and pitch 1.
		AudioClip clip = (AudioClip)Resources.Load("music/BG");
		Play(clip,true);
	}
	public void PlayWin()
	{
		AudioClip clip = (AudioClip)Resources.Load("music/win");
		Play(clip,false);
	}
}
