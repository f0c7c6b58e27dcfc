/*
 * Plays one-shot effects through effectsSource and swaps the looping background clip on
 * ambianceSource. The per-world arrays are indexed by world minus one, so world 1 reads entry 0.
 * The ambiance methods only return an iterator: the caller has to run it as a coroutine, and the
 * fade and clip change then happen over the following frames.
 */
using System;
using System.Collections;
using UnityEngine;

// Plays the game's sounds: effects once through effectsSource, the looping ambiance through ambianceSource.
// It lives on the "SoundController" object, kept across scene loads.
[Serializable]
public class SoundController : MonoBehaviour {
	
	public AudioClip clickMenu;
	public AudioClip clickPlay;
	public AudioClip clickLevel;
	public AudioClip clickWorld;
	public AudioClip slide;
	public AudioClip lose;
	public AudioClip win;
	public AudioClip evolveUp;
	public AudioClip wave;
	public AudioClip fisher;
	public AudioClip earthQuake;
	
	public AudioClip[] explosions; // 3, 4, 5 cells
	
	// one per world
	public AudioClip[] cellEvolved;
	public AudioClip[] cellClicked;
	public AudioClip[] cellClickedRefused;
	public AudioClip[] ambiances;
	
	public AudioClip menuAmbiance;
	
	public AudioSource effectsSource;
	public AudioSource ambianceSource;
	
	private const float fadeDuration = 0.5f;
	
	public void Awake() {
		// Keeps the component's object through scene loads, so an ambiance started in one scene
		// goes on playing in the next.
		DontDestroyOnLoad(this);
	}
	
	public void PlayClickMenu() { effectsSource.PlayOneShot(clickMenu); }
	public void PlayClickPlay() { effectsSource.PlayOneShot(clickPlay); }
	public void PlayClickLevel() { effectsSource.PlayOneShot(clickLevel); }
	public void PlayClickWorld() { effectsSource.PlayOneShot(clickWorld); }
	public void PlaySlide() { effectsSource.PlayOneShot(slide); }
	public void PlayLose() { effectsSource.PlayOneShot(lose); }
	public void PlayWin() { effectsSource.PlayOneShot(win); }
	public void PlayEvoleUp() { effectsSource.PlayOneShot(evolveUp); }
	public void PlayWave() { effectsSource.PlayOneShot(wave); }
	public void PlayFisher() { effectsSource.PlayOneShot(fisher); }
	public void PlayEarthQuake() { effectsSource.PlayOneShot(earthQuake); }
	
	public void PlayExplosion(int nbCells) {
		// The cell count is clamped to the array. With three clips, 3 cells plays entry 0, 5 plays
		// entry 2, 7 also plays entry 2, and 1 plays entry 0.
		effectsSource.PlayOneShot(explosions[Math.Max(0, Math.Min(nbCells - 3, explosions.Length - 1))]);
	}
	
	public void PlayCellEvolved(int world) { effectsSource.PlayOneShot(cellEvolved[world - 1]); }
	public void PlayCellClicked(int world) { effectsSource.PlayOneShot(cellClicked[world - 1]); }
	public void PlayCellClickedRefused(int world) { effectsSource.PlayOneShot(cellClickedRefused[world - 1]); }
	
	public IEnumerator PlayAmbiance(int world) {
		return changeAmbiance(ambiances[world - 1]);
	}
	
	public IEnumerator PlayMenuAmbiance() {
		return changeAmbiance(menuAmbiance);
	}
	
	// Fades the current ambiance out, then plays the new one in a loop.
	private IEnumerator changeAmbiance(AudioClip clip) {
		float startTime = Time.time;
		float startVolume = ambianceSource.volume;
		while (Time.time - startTime < fadeDuration) {
			// Volume falls linearly from its starting value. Starting from 0.8, after 0.25 s it is
			// 0.8 × (1 − 0.5) = 0.4.
			ambianceSource.volume = startVolume * (1 - (Time.time - startTime) / fadeDuration);
			yield return null;
		}
		// The old clip is stopped before the new one is swapped in, so the two never overlap.
		ambianceSource.Stop();
		ambianceSource.clip = clip;
		ambianceSource.loop = true;
		// The new clip always starts at full volume, whatever the volume was before the fade.
		ambianceSource.volume = 1;
		ambianceSource.Play();
	}
}
