/*
 * Keeps a screen-centred crosshair GUITexture that eases larger while the movement axes are
 * non-zero and smaller at rest. It grows further while shooting is set and hides while Sights or
 * Run is held. It turns red when a forward ray hits an Enemy-tagged collider.
 */
using UnityEngine;

[System.Serializable]
public class RayCrossHair : MonoBehaviour {
	public bool useCrossHair;
	public Texture2D crosshair;
	public GUITexture guiCrosshair;
	public Vector3 GuiPos;
	public Color guiColor;
	public float Speed;
	public float minguiSize;
	public float maxguiSize;
	private float guiSize;
	private Rect position;
	private Vector3 fwd;
	[HideInInspector]
	public bool shooting;

	public RayCrossHair () {
		useCrossHair = true;
		GuiPos = new Vector3(0.5f, 0.5f, 0);
		guiColor = Color.green;
		Speed = 0.1f;
		minguiSize = 48;
		maxguiSize = 128;
		guiSize = 0.1f;
	}

	public void Start () {
		if(useCrossHair)
		{
			if(guiCrosshair==null)
			{
				// Falls back to the GUITexture on a scene object named CrossHair.
				guiCrosshair = GameObject.Find("CrossHair").guiTexture;
			}
		}
		if(guiCrosshair!=null)
		{
			guiCrosshair.transform.position = GuiPos;
			guiSize = minguiSize;
			guiCrosshair.color = guiColor;
		}
	}
	
	public void Update () {
		if(guiCrosshair)
		{
			if(!Input.GetButton("Sights") && !Input.GetButton("Run"))
			{
				guiCrosshair.enabled = true;
				if(Input.GetAxis("Horizontal")!=0 || Input.GetAxis("Vertical")!=0)
				{
					// Speed is passed to SmoothDamp by reference as its velocity, so it carries
					// the current resize rate between frames rather than a fixed setting.
					guiSize = Mathf.SmoothDamp(guiCrosshair.pixelInset.width, maxguiSize, ref Speed, 0.1f);
				} else
				{
					guiSize = Mathf.SmoothDamp(guiCrosshair.pixelInset.width, minguiSize, ref Speed, 0.2f);
				}
				if(shooting)
				{
					guiSize = Mathf.Lerp(guiSize, maxguiSize*2, Time.deltaTime*5);
				}
				if(Input.GetButton("Sights"))
				{
					guiSize = Mathf.SmoothDamp(guiCrosshair.pixelInset.width, guiSize/2, ref Speed, 0.1f);
				}
				Rect inset = guiCrosshair.pixelInset;
				inset.width = guiSize;
				inset.height = guiSize;
				// Centres the inset on the texture's position, then shifts it by 8 pixels; a size
				// of 48 gives x and y of -16.
				inset.x = (-(guiSize/2))+8;
				inset.y = (-(guiSize/2))+8;
				guiCrosshair.pixelInset = inset;
			} else
			{
				guiCrosshair.enabled = false;
			}
			Define();
			CheckEnemy();
		}
	}
	
	public void CheckEnemy () {
		if(Camera.main!=null)
		{
			fwd = transform.TransformDirection(Vector3.forward);
			RaycastHit hit;
			// The ray starts at the main camera but follows this object's forward axis, out to 100
			// units.
			if(Physics.Raycast(Camera.main.transform.position, fwd, out hit, 100))
			{
				if(hit.collider.transform.CompareTag("Enemy"))
				{
					guiCrosshair.color = Color.red;
				} else
				{
					guiCrosshair.color = guiColor;
				}
			} else
			{
				guiCrosshair.color = guiColor;
			}
		}
	}
	
	public void Define () {
		// Builds a rect half the crosshair texture's size, centred using integer maths; a 64x64
		// texture on a 1920x1080 screen gives (944, 524, 32, 32).
		int rectwidth = crosshair.width/2;
		int rectheight = crosshair.height/2;
		position = new Rect((Screen.width-rectwidth)/2, (Screen.height-rectheight)/2, rectwidth, rectheight);
	}
	
	public void Main () {
	}
	
}
