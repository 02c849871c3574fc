using UnityEngine;

/// <summary>
/// Sizes a centre-anchored RectTransform to cover the whole camera view, and sizes it again on
/// every screen resize.
/// </summary>
public class FillScreen : MonoBehaviour {

	public bool onlyAdjustWidth = false;

	// Use this for initialization
	void Awake () 
	{
		Resize ();
		ResizeManager.OnResize += Resize;
	}
		
	private void Resize()
	{
		Vector3 botright = this.transform.InverseTransformPoint (Camera.main.ViewportToWorldPoint (Vector3.one));
		//anchor to center, so multiply by 2 to fit whole screen
		float width		= botright.x * 2 + 10;
		float height	= botright.y * 2 + 10;
		if(onlyAdjustWidth)
		{
			this.GetComponent<RectTransform> ().sizeDelta = new Vector2 (width, this.GetComponent<RectTransform>().sizeDelta.y);
		}
		else
		{
			this.GetComponent<RectTransform> ().sizeDelta = new Vector2 (width, height);
		}
	}
	
	// Use this for initialization
	void Start () 
	{
		Resize ();
	}
	
	// Update is called once per frame
	void Update () 
	{
	
	}
	
	void OnDestroy()
	{
		// Unsubscribing stops the static resize event from calling into a destroyed object.
		ResizeManager.OnResize -= Resize;
	}
}
