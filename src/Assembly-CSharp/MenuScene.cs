/*
 * Shows a sequence of splash logos, each for its entry in logoTimes. It then shows the loading
 * screen and loads GameScene once.
 */
using UnityEngine;

public class MenuScene : MonoBehaviour {
	public GameObject[] logos;
	public GameObject[] logoBackgrounds;
	public GameObject loading;
	public GameObject loadingBackground;
	public float[] logoTimes;
	static int logoId;
	static float timer;
	static bool sceneLoaded = false;

	public void Awake(){
		// A sleep timeout of -1 is Unity's SleepTimeout.NeverSleep, so the screen stays on.
		Screen.sleepTimeout = -1;
	}

	public void Start(){
		sceneLoaded = false;

		for( int i = 0; i < logos.Length; ++i ){
			bool state = (i == 0);
			logos[i].active = state;
			logoBackgrounds[i].active = state;
		}

		loading.active = false;
		loadingBackground.active = false;
	}

	public void Update(){
		timer += Time.deltaTime;
		// Each logo is paired by index with a background and a duration. After the last one,
		// sceneLoaded stops LoadLevel from being called again.
		if( timer >= logoTimes[logoId] ){
			timer = 0;
			logos[logoId].active = false;
			logoBackgrounds[logoId].active = false;
			++logoId;
			if( logoId < logos.Length ){
				logos[logoId].active = true;
				logoBackgrounds[logoId].active = true;
			}
			else if( !sceneLoaded ) {			
				loading.active = true;
				loadingBackground.active = true;
				Application.LoadLevel("GameScene"); 
				sceneLoaded = true;
			}
		}
	}
}
