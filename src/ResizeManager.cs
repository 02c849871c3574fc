using UnityEngine;

/// <summary>
/// Raises OnResize when the screen's size has changed since the last frame.
/// </summary>
public class ResizeManager : MonoBehaviour
{
	public delegate void ResizeDelegate();
	public static ResizeDelegate OnResize;

	private int _width;
	private int _height;

	private void Awake()
	{
		_width = Screen.width;
		_height = Screen.height;
	}

	private void Update()
	{
		if (Screen.width == _width && Screen.height == _height)
		{
			return;
		}
		_width = Screen.width;
		_height = Screen.height;
		if (OnResize != null)
		{
			OnResize();
		}
	}
}
