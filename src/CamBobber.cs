/*
 * Each LateUpdate adds a slow sine sway to two MouseLook rotations: vertical at Time.time,
 * horizontal at half that frequency, both scaled by smoothDeltaTime*0.25.
 */
using UnityEngine;

/// <summary>
/// Cam bobber.
/// </summary>

[System.Serializable]
public class CamBobber : MonoBehaviour {
	Transform me;
	public MouseLook lookY;
	public MouseLook lookX;
	
	public void Awake () {
		me = transform;
	}
	
	public void LateUpdate () {
		lookY.rotationY = (lookY.rotationY + Mathf.Sin(Time.time) * 
            Time.smoothDeltaTime * 0.25f);
		lookX.rotationX = (lookX.rotationX + Mathf.Sin(Time.time * 0.5f) * 
            Time.smoothDeltaTime * 0.25f);
	}
	
	public void Main () {
	}
	
}
