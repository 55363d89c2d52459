/*
 * Sizes a set of orthographic cameras from the screen's pixel size, kept between minimum and
 * maximum rectangles chosen by orientation. SizeCameras takes FindSize's result, stores half its
 * height times scale as the base orthographic size and applies it times zoom. Awake runs it once,
 * and Update runs it again whenever the screen width or height changes. In edit mode testSize is
 * used instead of the screen, so the gizmos preview the result.
 */
using UnityEngine;

public class CameraSizer : MonoBehaviour
{
	public static CameraSizer instance;
	
	public Camera[] cameras;
	public Vector2 minSizeLandscape, maxSizeLandscape;
	public Vector2 minSizePortrait, maxSizePortrait;
	public Vector2 testSize = new Vector2(640, 960);
	public float scale = 1;
	
	private int prevScreenHeight, prevScreenWidth;
	
	private float _zoom = 1, orthoSize;
	/// <summary>
	/// Setting zoom rescales every camera from the stored base size, so it gives the right result
	/// only after SizeCameras has set orthoSize.
	/// </summary>
	public float zoom
	{
		get { return _zoom; }
		set 
		{ 
			_zoom = value;
			for (int i=0; i<cameras.Length; i++)
				cameras[i].orthographicSize = orthoSize*zoom;
		}
	}
	
	void OnDrawGizmos()
	{
		DrawRect(minSizePortrait, new Color(0, 8, 0, 1));
		DrawRect(maxSizePortrait, new Color(0, 1, 0, 1));	
		
		DrawRect(FindSize(), Color.red);
	}
	
	void DrawRect(Vector2 size, Color c)
	{
		Gizmos.color = c;
		
		size /= 2;
		Gizmos.DrawLine(transform.TransformPoint(new Vector3(-size.x, size.y)*scale), 
						transform.TransformPoint(new Vector3(size.x, size.y)*scale));
		Gizmos.DrawLine(transform.TransformPoint(new Vector3(-size.x, -size.y)*scale), 
						transform.TransformPoint(new Vector3(size.x, -size.y)*scale));
		Gizmos.DrawLine(transform.TransformPoint(new Vector3(-size.x, size.y)*scale), 
						transform.TransformPoint(new Vector3(-size.x, -size.y)*scale));
		Gizmos.DrawLine(transform.TransformPoint(new Vector3(size.x, size.y)*scale), 
						transform.TransformPoint(new Vector3(size.x, -size.y)*scale));
	}
	
	Vector2 FindSize()
	{
		Vector2 s = Application.isPlaying ? new Vector2(Screen.width, Screen.height) : testSize;
		
		// A width smaller than the height picks the portrait limits; a square screen uses the
		// landscape ones.
		if (s.x < s.y)
		{
			return FindSize(minSizePortrait, maxSizePortrait);
		}
		else
		{
			return FindSize(minSizeLandscape, maxSizeLandscape);
		}
	}
	
	Vector2 FindSize(Vector2 min, Vector2 max)
	{
		Vector2 s = Application.isPlaying ? new Vector2(Screen.width, Screen.height) : testSize;
		
		// This is the smallest size with the screen's aspect ratio that meets both minimums: for s
		// 640x960 and min 600x900 it is 600x900.
		Vector2 minSize = new Vector2(s.x*(min.y/s.y), min.y);
		if (minSize.x < min.x)
			minSize = new Vector2(min.x, s.y*(min.x/s.x));
		
		Vector2 overshoot = minSize;
		
		// When the minimum is shorter than the screen, the screen size is halved until it fits
		// under max: s 1280x1920 with max 800x1200 gives 640x960. If halving drops below min,
		// minSize is used instead.
		if (overshoot.y < s.y)
		{
			float m = 1;
			
			while (true)
			{
				overshoot.x = s.x*m;
				overshoot.y = s.y*m;
				
				if (overshoot.x > max.x || overshoot.y > max.y)
				{
					m /= 2;
				}
				else if (overshoot.x < min.x || overshoot.y < min.y)
				{
					overshoot = minSize;
					
					break;
				}
				else
				{
					break;
				}
			}
		}
		else if (overshoot.y > s.y)
		{
			float m = 1;
			 
			while (true)
			{
				overshoot.x = s.x*m;
				overshoot.y = s.y*m;
				
				if (overshoot.x < min.x || overshoot.y < min.y)
				{
					m *= 2;
				}
				else if (overshoot.x > max.x || overshoot.y > max.y)
				{
					overshoot = minSize;
					
					break;
				}
				else
				{
					break;
				}
			}
		}
		
		return overshoot;
	}
	
	void Awake()
	{
		instance = this;
		
		SizeCameras();
		
		prevScreenWidth = Screen.width;
		prevScreenHeight = Screen.height;
	}
	
	void SizeCameras()
	{
		Vector2 size = FindSize();
		
		orthoSize = size.y/2*scale;
		
		for (int i=0; i<cameras.Length; i++)
			cameras[i].orthographicSize = orthoSize*zoom;
	}
	
	void Update()
	{
		if (prevScreenWidth != Screen.width ||
			prevScreenHeight != Screen.height)
		{
			SizeCameras();
			
			prevScreenWidth = Screen.width;
			prevScreenHeight = Screen.height;
		}
	}
}
