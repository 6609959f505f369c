using UnityEngine;
using UnityStandardAssets.ImageEffects;


public class WinningScript : MonoBehaviour
{
	public CaptureScript[] capScr;

	public GameObject gameWonUI;

	// Use this for initialization
	void Start ()
	{
		
	}
	
	// Update is called once per frame
	void Update ()
	{
		if (hasWon ()) { //jedes frame prüfen, ob jedes captureScript.cs necisTerretory ist
			Debug.Log ("GG MATE YOU WON");
			Camera.main.gameObject.GetComponent<Blur> ().enabled = true;
			gameWonUI.SetActive (true);
			Time.timeScale = 0;
		}

		// N marks every capture point as taken, which triggers the win next frame.
		if (Input.GetKeyDown (KeyCode.N)) {
			foreach (var cap in capScr) {
				cap.isEnemyTerretory = false;
			}
		}
	}

	/// <summary>
	/// True when no capture point is enemy territory. An empty capScr wins immediately.
	/// </summary>
	bool hasWon ()
	{
		foreach (var cap in capScr) {
			if (cap.isEnemyTerretory) {
				return false;
			}
		}

		return true;
	}
}
