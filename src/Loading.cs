/*
 * Loads the scene named by UtilTools.SceneName asynchronously while a slider fills by a fixed 0.01
 * per frame, capped at 0.99, regardless of actual load progress.
 */
using UnityEngine;
using System.Collections;

public class Loading : MonoBehaviour 
{
	public GameObject progress;
	UISlider progressSlider;
	AsyncOperation async;
	float proValue;
	void Start () 
	{
		StartCoroutine(loadScene(UtilTools.SceneName));
		progressSlider=progress.GetComponent <UISlider>();
	}
	void Update () 
	{
		progressSlider.value=proValue;
		proValue+=0.01f;
		// Holding the value below 1 keeps the bar short of full until the loaded scene replaces
		// this one.
		if(proValue>=1)
		{
			proValue=0.99f;
		}

	}


	IEnumerator loadScene(string name)
	{	
		async=Application.LoadLevelAsync(name);		
		yield return async;
	}
}
