// Stand-in for Unity's SmoothFollow camera script: keeps its camera behind and above the target.
using UnityEngine;

public class SmoothFollow : MonoBehaviour
{
	public Transform target;

	void LateUpdate()
	{
		if (target == null) return;
		transform.position = target.position - target.rotation * Vector3.forward * 10 + Vector3.up * 5;
	}
}
