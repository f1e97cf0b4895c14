/*
 * Keeps cross-scene state in static fields backed by PlayerPrefs keys; the read methods copy the
 * saved values into those fields.
 */
using UnityEngine;

public class UtilTools : MonoBehaviour {
	public static int[] Scores = new int[10];
	public static int Coin = 0;
	public static string SceneName = string.Empty;
	public static int[] Model = new int[3];
	public static int CurrModel = PlayerPrefs.GetInt("CurrModel");
	public static void ReadModelLock()
	{
		PlayerPrefs.SetInt("Model0",1);
		for(int i=0;i<3;i++)
		{
			Model[i] = PlayerPrefs.GetInt("Model"+i);
		}
	}
	public static void readScores(){
		for(int i=1;i<=10;i++){
			Scores[i-1] = PlayerPrefs.GetInt("score"+i);
		}
	}
	/// <summary>
	/// Inserts a score into the descending top ten by carrying displaced values down. For example,
	/// [90,50,10] plus 60 becomes [90,60,50].
	/// </summary>
	public static void	CheckAndSetScore(int score){
		readScores();
		for(int i=1;i<=10;i++){
				if(	Scores[i-1]<score){
					PlayerPrefs.SetInt("score"+i,score);
					int temp = Scores[i-1];
					Scores[i-1] = score;
					score = temp;
				}
		}
		readScores();
	}
	
	public static void readCoin(){
		Coin = PlayerPrefs.GetInt("Coin");
	}
	
	public static void SaveCoin(int coin)
	{
		PlayerPrefs.SetInt("Coin",coin);
	}
	// Use this for initialization
	void Start () {
	
	}
	void Update () {
	}
	
}
