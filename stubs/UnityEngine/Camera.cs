// Stand-in for the Unity engine (UnityEngine): Camera, orthographic along +z; screen points map to the world by orthographicSize.
namespace UnityEngine
{
	public class Camera : Behaviour
	{
		public float orthographicSize = 5f;
		public bool orthographic = true;
		public float depth;
		public int cullingMask = -1;

		public float aspect { get { return (float)Screen.width / Screen.height; } }

		// The enabled camera tagged "MainCamera".
		public static Camera main
		{
			get
			{
				foreach (Camera c in Host.Live<Camera>())
					if (c.en && c.go.tag == "MainCamera" && c.go.activeInHierarchy) return c;
				return null;
			}
		}

		float PixelSize { get { return 2f * orthographicSize / Screen.height; } }

		/// <summary>
		/// Unlike Unity, this ignores the camera's rotation, viewport rect and orthographic flag;
		/// Unity uses all of them.
		/// </summary>
		public Vector3 ScreenToWorldPoint(Vector3 p)
		{
			Vector3 c = transform.position;
			float k = PixelSize;
			return new Vector3(c.x + (p.x - Screen.width / 2f) * k, c.y + (p.y - Screen.height / 2f) * k, c.z + p.z);
		}

		public Vector3 WorldToScreenPoint(Vector3 p)
		{
			Vector3 c = transform.position;
			float k = PixelSize;
			return new Vector3((p.x - c.x) / k + Screen.width / 2f, (p.y - c.y) / k + Screen.height / 2f, p.z - c.z);
		}

		public Ray ScreenPointToRay(Vector3 p) { return new Ray(ScreenToWorldPoint(new Vector3(p.x, p.y, 0f)), Vector3.forward); }
	}
}
