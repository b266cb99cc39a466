/*
 * Plays looping menu music, or a playlist of non-looping game tracks, through one AudioSource.
 * inPlay records whether music should be sounding, and inGame whether the playlist is active. Each
 * frame, Update moves to the next track once MusicEnd reports the current one past its limit. It
 * also reapplies mute and volume, and pauses the source while the application lacks focus.
 */
using UnityEngine;
using System.Collections.Generic;

public class MusicManager : MonoBehaviour {

	public AudioClip menuMusic;
	public List<AudioClip> gameMusic = new List<AudioClip>();
	private int gameTrack = 0;
	public AudioSource musicSource;
	public float volume = 1.0f;
	public bool onFocus = true;
	public bool mute = false;
	private bool inGame = false;
	private bool inPlay = false;

	public bool firstFocus = false;

	public static MusicManager instance;
	
	public void Awake() {
		instance = this;
	}

	// Update is called once per frame
	public void Update () {
		if(onFocus) {
			if(inPlay && inGame && MusicEnd()) {
				NextGameTrack();
				Play ();
			}

			SetVolume();
		}
		else {
			musicSource.Pause();
		}
	}

	public void PlayMusicMenu () {
		Pause();
		inGame = false;
		
		musicSource.clip = menuMusic;
		musicSource.loop = true;
		
		Play();
	}
	
	public void PlayMusicGame () {
		Pause();
		
		inGame = true;
		gameTrack = 0;
		if(gameMusic.Count > 0) {
			// The game playlist starts on a random track.
			gameTrack = Random.Range(0, gameMusic.Count);
			musicSource.clip = gameMusic[gameTrack];
		}else {
			musicSource.clip = null;
		}

		musicSource.loop = false;
		
		Play();
	}

	public void SetVolume() {
		// Muting pauses the source but leaves inPlay set, so unmuting resumes playback on the same
		// frame.
		if(mute) {
			musicSource.mute = true;
			
			if(musicSource.isPlaying)
				musicSource.Pause();
		}
		else {
			musicSource.mute = false;
			
			if(volume > 1)
				volume = 1;
			else if(volume < 0)
				volume = 0;
			
			// Volume control - Range limits checked
			musicSource.volume = volume;

			if(inPlay && !musicSource.isPlaying)
				musicSource.Play();
		}
	}

	/// <summary>
	/// Wraps to the first track, e.g. with five tracks, track 4 goes to 0.
	/// </summary>
	public void NextGameTrack () {
		if(gameMusic.Count > 0){
			gameTrack++;
			if(gameTrack > gameMusic.Count - 1)
				gameTrack = 0;
			
			musicSource.clip = gameMusic[gameTrack];
		}
		else {
			musicSource.clip = null;
			Pause ();
		}
			
	}

	public void Play () {
		inPlay = true;

		if(!musicSource.isPlaying)
			musicSource.Play();
	}

	public void Pause() {
		inPlay = false;

		if(musicSource.isPlaying)
			musicSource.Pause();
	}

	public void Stop() {
		inPlay = false;

		musicSource.Pause();
		musicSource.clip = null;
	}

	public void OnApplicationFocus(bool focus) {
		// The first focus event is ignored, so onFocus stays true after it.
		if(firstFocus)
			onFocus = focus;
		else
			firstFocus = true;
	}

	/// <summary>
	/// Compares the playback time in seconds with a fixed limit for each track index. Indexes above
	/// 4 never end here.
	/// </summary>
	private bool MusicEnd() {
		if(gameTrack == 0) {
			if(musicSource.time >= 198.0f)
				return true;
		}
		else if(gameTrack == 1) {
			if(musicSource.time >= 139f)
				return true;
		}
		else if(gameTrack == 2) {
			if(musicSource.time >= 144.8f)
				return true;
		}
		else if(gameTrack == 3) {
			if(musicSource.time >= 188f)
				return true;
		}
		else if(gameTrack == 4) {
			if(musicSource.time >= 142f)
				return true;
		}
		
		return false;
	}
}
