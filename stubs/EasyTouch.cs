// Stand-in for EasyTouch, the touch input plug-in: an object in the scene that raises a touch's
// start and end as events. The host gives the touches; not EasyTouch itself.
using System;
using System.Collections.Generic;
using UnityEngine;

public class Gesture
{
	/// <summary>The touch's screen point in pixels, y up.</summary>
	public Vector3 position;
}

public class EasyTouch : MonoBehaviour
{
	public static event Action<Gesture> On_TouchStart;
	public static event Action<Gesture> On_TouchUp;
	static readonly Queue<(Vector3 start, Vector3 end)> touches = new Queue<(Vector3, Vector3)>();

	/// <summary>A touch from one point to another, raised on the next frame.</summary>
	public static void Swipe(Vector3 start, Vector3 end) => touches.Enqueue((start, end));

	void Update()
	{
		while (touches.Count > 0)
		{
			var (start, end) = touches.Dequeue();
			On_TouchStart?.Invoke(new Gesture { position = start });
			On_TouchUp?.Invoke(new Gesture { position = end });
		}
	}
}
