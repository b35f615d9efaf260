// Stand-in for Unity's Camera, orthographic only: screen height = 2 * orthographicSize world units, centred on the
// camera's world position; Camera.main is the active camera whose GameObject is tagged "MainCamera".
namespace UnityEngine
{
	public sealed class Camera : Behaviour
	{
		public float orthographicSize = 5;
		public Color backgroundColor = new Color(0.19215687f, 0.3019608f, 0.4745098f, 0);

		public static Camera main
		{
			get
			{
				foreach (Component c in Engine.Components())
				{
					Camera cam = c as Camera;
					if (cam != null && !cam._destroyed && cam.enabled && cam.gameObject.tag == "MainCamera"
						&& cam.gameObject.InScene && cam.gameObject.activeInHierarchy) return cam;
				}
				return null;
			}
		}

		float UnitsPerPixel { get { return 2 * orthographicSize / Screen.height; } }

		// z of the screen point is the distance in front of the camera
		public Vector3 ScreenToWorldPoint(Vector3 p)
		{
			Vector3 c = transform.position;
			float u = UnitsPerPixel;
			return new Vector3(c.x + (p.x - Screen.width / 2f) * u, c.y + (p.y - Screen.height / 2f) * u, c.z + p.z);
		}

		public Vector3 WorldToScreenPoint(Vector3 p)
		{
			Vector3 c = transform.position;
			float u = UnitsPerPixel;
			return new Vector3((p.x - c.x) / u + Screen.width / 2f, (p.y - c.y) / u + Screen.height / 2f, p.z - c.z);
		}

		// from the near clip plane (0.3), straight ahead
		public Ray ScreenPointToRay(Vector3 p)
		{
			return new Ray(ScreenToWorldPoint(new Vector3(p.x, p.y, 0.3f)), new Vector3(0, 0, 1));
		}
	}
}
