// Replacement for the engine's standard SmoothFollow script (see README.md), written from its
// callers: it moves its transform behind and above the target and looks at it.
using UnityEngine;

[System.Serializable]
public class SmoothFollow : MonoBehaviour
{
	public Transform target;
	public float distance = 10;
	public float height = 5;
	public float damping = 3;

	public virtual void LateUpdate()
	{
		if (!target) return;
		Vector3 behind = Quaternion.Euler(0, target.rotation.eulerAngles.y, 0) * Vector3.forward * distance;
		transform.position = Vector3.Lerp(transform.position, target.position - behind + Vector3.up * height, Time.deltaTime * damping);
		transform.LookAt(target);
	}
}
