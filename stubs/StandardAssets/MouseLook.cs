// Replacement for the engine's standard MouseLook script (see README.md), written from its callers:
// it turns its transform by the mouse axes through rotationX (horizontal) and rotationY (vertical).
using UnityEngine;

[System.Serializable]
public class MouseLook : MonoBehaviour
{
	public enum RotationAxes { MouseXAndY, MouseX, MouseY }
	public RotationAxes axes = RotationAxes.MouseXAndY;
	public float sensitivityX = 15;
	public float sensitivityY = 15;
	public float minimumY = -60;
	public float maximumY = 60;
	public float rotationX;
	public float rotationY;

	public virtual void Update()
	{
		if (axes != RotationAxes.MouseY) rotationX += Input.GetAxis("Mouse X") * sensitivityX;
		if (axes != RotationAxes.MouseX) rotationY = Mathf.Clamp(rotationY + Input.GetAxis("Mouse Y") * sensitivityY, minimumY, maximumY);
		transform.localRotation = Quaternion.Euler(axes == RotationAxes.MouseX ? 0 : -rotationY, axes == RotationAxes.MouseY ? 0 : rotationX, 0);
	}
}
