// Stand-in for Unity's rendering types: they keep what is set on them and draw nothing.
namespace UnityEngine
{
	public class Renderer : Component
	{
		public bool enabled = true;
		public Material material;
		public string sortingLayerName = "Default";
		public int sortingOrder;
	}

	public sealed class SpriteRenderer : Renderer
	{
		public Sprite sprite;
		public Color color = Color.white;
	}

	public class Sprite : Object { }
	public class Texture : Object { }
	public sealed class Texture2D : Texture { }
	public sealed class RenderTexture : Texture { }

	public class Shader : Object { }

	public class Material : Object
	{
		public Shader shader;
		public Material(Shader shader) { this.shader = shader; }
		// Shader properties as set; nothing reads them to draw.
		internal System.Collections.Generic.Dictionary<string, object> m_Properties = new System.Collections.Generic.Dictionary<string, object>();
		public void SetInt(string propertyName, int value) { m_Properties[propertyName] = value; }
		public void SetFloat(string propertyName, float value) { m_Properties[propertyName] = value; }
		public void SetTextureOffset(string propertyName, Vector2 offset) { m_Properties[propertyName + "_Offset"] = offset; }
	}

	public static class Graphics
	{
		// No pixels here: the blit has nothing to copy.
		public static void Blit(Texture source, RenderTexture dest, Material mat) { }
	}

	public sealed class Camera : Behaviour
	{
		// The first enabled camera on an active object tagged "MainCamera".
		public static Camera main
		{
			get
			{
				foreach (GameObject go in Engine.Objects)
				{
					Camera c = go.tag == "MainCamera" && go.activeInHierarchy ? go.GetComponent<Camera>() : null;
					if (c != null && c.enabled) return c;
				}
				return null;
			}
		}
		public float orthographicSize = 5f;

		// An orthographic camera looking down its z axis over the whole screen.
		public Vector3 WorldToScreenPoint(Vector3 position)
		{
			Vector3 v = Quaternion.Inverse(transform.rotation) * (position - transform.position);
			float aspect = (float)Screen.width / Screen.height;
			return new Vector3((v.x / (orthographicSize * aspect) + 1f) * 0.5f * Screen.width, (v.y / orthographicSize + 1f) * 0.5f * Screen.height, v.z);
		}
		public Vector3 ScreenToWorldPoint(Vector3 position)
		{
			float aspect = (float)Screen.width / Screen.height;
			Vector3 v = new Vector3((position.x / Screen.width * 2f - 1f) * orthographicSize * aspect, (position.y / Screen.height * 2f - 1f) * orthographicSize, position.z);
			return transform.position + transform.rotation * v;
		}
	}
}
