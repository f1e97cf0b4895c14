using UnityEngine;
using AnimationOrTween;
public class Score : MonoBehaviour {
	public UILabel[] scoreLabels;
	// Use this for initialization
	void Start () {
		UtilTools.readScores();
		// Needs at least ten labels. Slot 0 shows the best score, since the saved list is kept in
		// descending order.
		for(int i=0;i<10;i++){
			scoreLabels[i].text = string.Empty + UtilTools.Scores[i];
		}
	}
	
	// Update is called once per frame
	void Update ()
	{
	}
	public void OnBackClick(){
		UtilTools.SceneName = "Main";
		Application.LoadLevel("Loading");
	}
}
