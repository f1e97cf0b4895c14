using UnityEngine;

public class csGold : MonoBehaviour {

	/// <summary>
	/// Degrees per second about the Y axis. Scaling by Time.deltaTime keeps the speed independent
	/// of frame rate.
	/// </summary>
	public float rotateF = 500.0f;
	// Use this for initialization
	void Start () {
	
	}
	
	// Update is called once per frame
	void Update () {

		//旋转物体
		transform.Rotate(Vector3.up * rotateF * Time.deltaTime);
	}
}
