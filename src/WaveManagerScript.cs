using System.Collections;
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.UI;


public class WaveManagerScript : MonoBehaviour
{
	public int time;
	public int maxTime;
	public bool waveStarted;
	public bool waveIsRunning;
	public bool timerActive;
	public int wave;
	public int maxEnemies;
	public GameObject Enemy;
	public Transform[] spawnPoints;
	bool preWave;

	AudioSource src;
	public AudioClip[] clips;
	public float attackVolume;

	public Text timeText;
	public AudioSource camAudio;
	public AudioClip[] trumpetClips;

	// Use this for initialization
	void Start ()
	{
		// WinningScript sets timeScale to 0 on victory, and that value persists until reset.
		Time.timeScale = 1;
		src = GetComponent<AudioSource> ();
		time = maxTime;
		waveStarted = false;


		StartCoroutine (Timer ());

		wave = 0;
		maxEnemies = 5;
		waveIsRunning = false;
		timerActive = true;

		// clips needs at least two entries, since Update uses clips[1] during a wave.
		src.clip = clips [0];
	}

	/// <summary>
	/// Restarts itself after every tick, so it runs for the object's lifetime. It counts down once
	/// per second only while timerActive is true, and otherwise polls every 0.1 s.
	/// </summary>
	IEnumerator Timer ()
	{
		if (timerActive) {
			if (time > 0) {
				time--;
				yield return new WaitForSeconds (1);
				StartCoroutine (Timer ());
			} else {
				waveStarted = true;
				timerActive = false;
				time = maxTime;
				yield return new WaitForSeconds (0.1f);
				StartCoroutine (Timer ());
			}
		} else {
			yield return new WaitForSeconds (0.1f);
			StartCoroutine (Timer ());
		}
	}

	// Update is called once per frame
	void Update ()
	{
		// For example, 90 seconds shows as "00:01:30".
		timeText.text = System.TimeSpan.FromSeconds (time).ToString ();
		// preWave blocks NextWave from starting again until the current wave is cleared.
		if (waveStarted && !preWave) {
			Debug.Log ("TRUE");
			preWave = true;
			timerActive = false;
			waveStarted = false;
			wave += 1;
			StartCoroutine (NextWave ());
		}
		if (waveIsRunning) {
			src.clip = clips [1];
			src.volume = attackVolume;
			if (GameObject.FindGameObjectsWithTag ("Enemy").Length <= 0) {
				waveIsRunning = false;
				timerActive = true;
				waveStarted = false;
				preWave = false;
				time = maxTime;

				// Each cleared wave raises the cap by five: 5, 10, 15, and so on.
				maxEnemies += 5;
			}
		} else {
			src.volume = 1;
			src.clip = clips [0];
		}

		if (!src.isPlaying) {
			src.Play ();
		}
	}

	Transform GetSpawn ()
	{
		int r = Random.Range (0, spawnPoints.Length);
		return spawnPoints [r];
	}

	IEnumerator NextWave ()
	{
		yield return new WaitForSeconds (0.1f);
		// Enemies already alive count toward the cap, so leftovers reduce the number spawned.
		if (GameObject.FindGameObjectsWithTag ("Enemy").Length < maxEnemies) {
			Instantiate (Enemy, GetSpawn ().position, Quaternion.identity);
			yield return new WaitForSeconds (0.1f);
			StartCoroutine (NextWave ());
		} else {
			int r = Random.Range (0, trumpetClips.Length);
			camAudio.clip = trumpetClips [r];
			camAudio.Play ();
			// waveIsRunning turns on only after the trumpet ends. This keeps the empty-field check
			// from ending the wave early.
			yield return new WaitForSeconds (trumpetClips [r].length);
			waveIsRunning = true;
		}
	}


}
