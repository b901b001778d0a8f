// Stand-in for Unity's engine: the built-in components that the scripts use. Nothing is drawn or played;
// they hold the state that the scripts set and read, and the console host shows.
namespace UnityEngine {
	public class Renderer : Component {
		public bool enabled = true;
	}

	public class LineRenderer : Renderer {
		public bool useWorldSpace;
		public void SetColors(Color start, Color end) { }
		public void SetVertexCount(int count) { }
		public void SetPosition(int index, Vector3 position) { }
	}

	// size is the stand-in's own: a trigger is entered when another collider comes within that distance.
	public class Collider : Component {
		public bool enabled = true;
		public bool isTrigger;
		public float size = 1;
	}

	public class GUIText : Behaviour {
		public string text = string.Empty;
		public int fontSize;
		public Color color = Color.white;
	}

	public class GUITexture : Behaviour {
		public Texture texture;
		public Color color = Color.white;
		// The pointer rests on one object: a GUITexture is hit when it is that object.
		public bool HitTest(Vector3 screenPosition) { return Input.pointer == gameObject; }
	}

	public class TextMesh : Component {
		public string text = string.Empty;
	}

	public class AudioSource : Behaviour {
		public bool isPlaying;
		public void Play() { isPlaying = true; }
		public void Stop() { isPlaying = false; }
	}

	public class Animation : Behaviour {
		public bool isPlaying;
		public void Stop() { isPlaying = false; }
	}

	// One plain linear map from the world's x-y plane to the 1280x720 screen, for every camera.
	public class Camera : Behaviour {
		const float pixelsPerUnit = 50;
		public float orthographicSize = 5;

		public static Camera main {
			get {
				GameObject go = GameObject.FindWithTag("MainCamera");
				return go != null ? go.GetComponent<Camera>() : null;
			}
		}

		public Vector3 WorldToScreenPoint(Vector3 p) { return new Vector3(p.x * pixelsPerUnit + Screen.width / 2, p.y * pixelsPerUnit + Screen.height / 2, p.z); }
		public Vector3 ScreenToWorldPoint(Vector3 p) { return new Vector3((p.x - Screen.width / 2) / pixelsPerUnit, (p.y - Screen.height / 2) / pixelsPerUnit, p.z); }
		public Vector3 WorldToViewportPoint(Vector3 p) {
			Vector3 s = WorldToScreenPoint(p);
			return new Vector3(s.x / Screen.width, s.y / Screen.height, s.z);
		}
	}

	public class Texture : Object {
	}

	public class Texture2D : Texture {
		public Texture2D(int width, int height) { }
		public void SetPixels(Color[] colors) { }
		public void Apply() { }
	}

	public class Font : Object {
	}
}
