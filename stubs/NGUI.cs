// Stand-in for NGUI, the game's UI widgets: labels, sliders, sprites, buttons and the position
// tween. Not NGUI itself: only the members that the scripts call, written from their use.
using UnityEngine;

public class UILabel : MonoBehaviour
{
	public string text = "";
}

public class UISlider : MonoBehaviour
{
	public float value;
}

public class UISprite : MonoBehaviour
{
	public string spriteName;
}

public class UIButton : MonoBehaviour { }

/// <summary>Moves its object to a position over a duration, frame by frame.</summary>
public class TweenPosition : MonoBehaviour
{
	Vector3 from, to;
	float duration, time;

	public static TweenPosition Begin(GameObject go, float duration, Vector3 pos)
	{
		TweenPosition tween = go.GetComponent<TweenPosition>() ?? go.AddComponent<TweenPosition>();
		tween.from = go.transform.position;
		tween.to = pos;
		tween.duration = duration;
		tween.time = 0;
		return tween;
	}

	void Update()
	{
		time += Time.deltaTime;
		transform.position = from + (to - from) * Mathf.Clamp(time / duration, 0, 1);
	}
}
