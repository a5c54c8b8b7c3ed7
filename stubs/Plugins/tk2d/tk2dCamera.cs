// Stand-in for 2D Toolkit (headless): tk2dCamera settings on a Unity Camera
using UnityEngine;

public class tk2dCamera : MonoBehaviour
{
	public float zoomScale = 1f;
	public int nativeResolutionWidth = 960;
	public int nativeResolutionHeight = 640;
	public tk2dCameraResolutionOverride[] resolutionOverride = new tk2dCameraResolutionOverride[0];

	// tk2dCamera requires a Camera on its object.
	private void Awake()
	{
		if (GetComponent<Camera>() == null) gameObject.AddComponent<Camera>();
	}
}

public class tk2dCameraResolutionOverride
{
	public string name;
	public int width;
	public int height;
}
