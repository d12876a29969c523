// Stand-in for Unity's scene objects and components (UnityEngine, Unity 4 API): only what the game's scripts and the start call.
using System.Collections.Generic;
using System.Linq;

namespace UnityEngine
{
	public class Object
	{
		public string name;

		public static Object Instantiate(Object original, Vector3 position, Quaternion rotation)
		{
			// Takes only a GameObject and copies only its own components, not its children. Each
			// component is a shallow field copy, so the copies share references such as a
			// Renderer's Material. The copy also starts active whatever the source's state. Unity
			// clones the whole hierarchy and remaps the references inside it.
			GameObject source = (GameObject)original;
			GameObject copy = new GameObject(source.name + "(Clone)");
			copy.tag = source.tag;
			foreach (Component c in source.components.Skip(1))
				copy.components.Add(c.CopyTo(copy));
			copy.transform.position = position;
			copy.transform.rotation = rotation;
			return copy;
		}

		public static void Destroy(Object obj)
		{
			Engine.destroyed.Add(obj);
		}

		public static T FindObjectOfType<T>() where T : Component
		{
			return Engine.scene.Where(g => g.activeInHierarchy).Select(g => g.GetComponent<T>()).FirstOrDefault(c => c != null);
		}
	}

	public sealed class GameObject : Object
	{
		public string tag = "Untagged";
		internal List<Component> components = new List<Component>();
		bool active = true;

		public GameObject(string name)
		{
			this.name = name;
			AddComponent<Transform>();
			Engine.scene.Add(this);
		}

		public GameObject gameObject { get { return this; } }
		public Transform transform { get { return (Transform)components[0]; } }
		public Rigidbody rigidbody { get { return GetComponent<Rigidbody>(); } }
		public Collider collider { get { return GetComponent<Collider>(); } }
		public Renderer renderer { get { return GetComponent<Renderer>(); } }
		public bool activeSelf { get { return active; } }
		public bool activeInHierarchy { get { return active && (transform.parent == null || transform.parent.gameObject.activeInHierarchy); } }

		/// <summary>
		/// Only sets the flag. Unity also calls OnEnable or OnDisable on the object's scripts.
		/// </summary>
		public void SetActive(bool value) { active = value; }

		public T AddComponent<T>() where T : Component, new()
		{
			T c = new T();
			c.gameObject = this;
			components.Add(c);
			return c;
		}

		public T GetComponent<T>() { return components.OfType<T>().FirstOrDefault(); }
		public T[] GetComponents<T>() { return components.OfType<T>().ToArray(); }

		public void SendMessage(string methodName, object value = null)
		{
			if (!activeInHierarchy)
				return;
			bool received = false;
			foreach (MonoBehaviour b in GetComponents<MonoBehaviour>())
				received |= Engine.Call(b, methodName, value);
			if (!received)
				Debug.Log("SendMessage " + methodName + " has no receiver!");
		}

		public static GameObject Find(string name) { return Engine.scene.FirstOrDefault(g => g.name == name && g.activeInHierarchy); }
		public static GameObject FindGameObjectWithTag(string tag) { return Engine.scene.FirstOrDefault(g => g.tag == tag && g.activeInHierarchy); }
	}

	public class Component : Object
	{
		public GameObject gameObject;

		public Transform transform { get { return gameObject.transform; } }
		public string tag { get { return gameObject.tag; } }
		public Rigidbody rigidbody { get { return gameObject.rigidbody; } }
		public Collider collider { get { return gameObject.collider; } }
		public Renderer renderer { get { return gameObject.renderer; } }

		public T GetComponent<T>() { return gameObject.GetComponent<T>(); }
		public T[] GetComponents<T>() { return gameObject.GetComponents<T>(); }

		internal Component CopyTo(GameObject owner)
		{
			Component c = (Component)MemberwiseClone();
			c.gameObject = owner;
			return c;
		}
	}

	public class Behaviour : Component
	{
		public bool enabled = true;
	}

	public class MonoBehaviour : Behaviour
	{
		internal bool started;

		public void Invoke(string methodName, float time)
		{
			Engine.invokes.Add(new Engine.Invocation { behaviour = this, name = methodName, at = Time.time + time });
		}

		public static void print(object message) { Debug.Log(message); }
	}

	/// <summary>
	/// Keeps no scale, so parents never scale their children's positions, unlike Unity.
	/// </summary>
	public class Transform : Component
	{
		public Vector3 localPosition;
		public Quaternion localRotation = Quaternion.identity;
		Transform parentTransform;

		// Setting the parent keeps the world pose.
		public Transform parent
		{
			get { return parentTransform; }
			set { Vector3 p = position; Quaternion r = rotation; parentTransform = value; position = p; rotation = r; }
		}

		public Vector3 position
		{
			get { return parent == null ? localPosition : parent.position + parent.rotation * localPosition; }
			set { localPosition = parent == null ? value : Quaternion.Inverse(parent.rotation) * (value - parent.position); }
		}

		public Quaternion rotation
		{
			get { return parent == null ? localRotation : parent.rotation * localRotation; }
			set { localRotation = parent == null ? value : Quaternion.Inverse(parent.rotation) * value; }
		}

		public Vector3 eulerAngles { get { return rotation.eulerAngles; } set { rotation = Quaternion.Euler(value); } }
		public Vector3 localEulerAngles { get { return localRotation.eulerAngles; } set { localRotation = Quaternion.Euler(value); } }
		public Vector3 forward { get { return rotation * Vector3.forward; } }

		public Vector3 TransformDirection(Vector3 direction) { return rotation * direction; }

		public void Translate(Vector3 translation, Space relativeTo)
		{
			position += relativeTo == Space.World ? translation : rotation * translation;
		}

		public void RotateAround(Vector3 point, Vector3 axis, float angle)
		{
			Quaternion q = Quaternion.AngleAxis(angle, axis);
			position = point + q * (position - point);
			rotation = q * rotation;
		}
	}

	public class Camera : Behaviour { }

	public class AudioSource : Behaviour { }

	public static class AudioListener
	{
		public static float volume = 1;
	}

	public class Renderer : Component
	{
		public Material material = new Material();
	}

	public class Material
	{
		public Vector2 mainTextureOffset;

		public void SetTextureOffset(string propertyName, Vector2 offset) { mainTextureOffset = offset; }
	}

	public class Terrain : Behaviour
	{
		public TerrainData terrainData = new TerrainData();
	}

	// A grid of heights from 0 to 1, [y, x] as Unity keeps them; size is the terrain's in world units.
	public class TerrainData
	{
		float[,] heights = new float[0, 0];
		public Vector3 size;

		public int heightmapResolution
		{
			get { return heights.GetLength(0); }
			// Any size is accepted, and the grid is reset to all zeros. Unity clamps the
			// resolution and rounds it to a power of two plus one.
			set { heights = new float[value, value]; }
		}

		public float[,] GetHeights(int xBase, int yBase, int width, int height)
		{
			float[,] values = new float[height, width];
			for (int y = 0; y < height; y++)
				for (int x = 0; x < width; x++)
					values[y, x] = heights[yBase + y, xBase + x];
			return values;
		}

		public void SetHeights(int xBase, int yBase, float[,] values)
		{
			for (int y = 0; y < values.GetLength(0); y++)
				for (int x = 0; x < values.GetLength(1); x++)
					heights[yBase + y, xBase + x] = values[y, x];
		}
	}
}
