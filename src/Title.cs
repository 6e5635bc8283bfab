/*
 * Menu item that turns red under the mouse and white when the mouse leaves. A click quits if
 * isQuit is set and otherwise loads scene index 1; Escape quits on any frame.
 */
using UnityEngine;

/// <summary>
/// Title.
/// </summary>

[System.Serializable]
public class Title : MonoBehaviour {
	public bool isQuit;
	
	public void OnMouseEnter () {
		renderer.material.color = Color.red;
	}
	
	public void OnMouseExit () {
		renderer.material.color = Color.white;
	}
	
	public void OnMouseUp () {
		if(isQuit==true) Application.Quit();
		else
		{
			Application.LoadLevel(1);
		}
	}
	
	public void Update () {
		if(Input.GetKey(KeyCode.Escape)) Application.Quit();
	}
	
	public void Main () {
	}
	
}
