// Stand-in for the Unity engine (UnityEngine): Renderer, SpriteRenderer and the art assets (Sprite, Texture, Texture2D, Material, Shader, Font).
// Nothing is drawn; they hold what the game sets and reads. Missing art is a blank placeholder made with the parameterless constructor.
using System;

namespace UnityEngine
{
	public class Renderer : Component
	{
		public bool enabled { get; set; } = true;
		public int sortingOrder;
		public string sortingLayerName = "Default";

		Material shared;
		bool own;

		public Material sharedMaterial
		{
			get { return shared; }
			set { shared = value; own = false; }
		}

		// As in Unity, the first read gives this renderer its own copy of the shared material.
		public Material material
		{
			get
			{
				if (!own) { shared = shared != null ? new Material(shared) : new Material(); own = true; }
				return shared;
			}
			set { shared = value; own = true; }
		}

		public virtual Bounds bounds { get { return new Bounds(transform.position, Vector3.zero); } }
	}

	public class SpriteRenderer : Renderer
	{
		public Sprite sprite;
		public Color color = Color.white;
		public bool flipX, flipY;

		// The sprite's bounds scaled and placed by the transform (rotation ignored).
		public override Bounds bounds
		{
			get
			{
				if (sprite == null) return base.bounds;
				Vector3 s = transform.lossyScale, b = sprite.bounds.size, c = sprite.bounds.center;
				return new Bounds(transform.TransformPoint(c), new Vector3(Math.Abs(b.x * s.x), Math.Abs(b.y * s.y), Math.Abs(b.z * s.z)));
			}
		}
	}

	public class Sprite : Object
	{
		// Local bounds in world units; a blank sprite is 100 x 100 around its pivot.
		public Bounds bounds = new Bounds(Vector3.zero, new Vector3(100f, 100f, 0f));
		public Texture2D texture;
	}

	public class Texture : Object
	{
		public virtual int width { get; set; } = 64;
		public virtual int height { get; set; } = 64;
	}

	public class Texture2D : Texture
	{
		public Texture2D() { }
		public Texture2D(int width, int height) { this.width = width; this.height = height; }
	}

	public class Shader : Object
	{
		public static Shader Find(string name) { return new Shader { name = name }; }
	}

	public class Material : Object
	{
		public Color color = Color.white;
		public Texture mainTexture;
		public int renderQueue = 2000;
		public Shader shader;

		public Material() { }
		public Material(Shader shader) { this.shader = shader; }

		public Material(Material source)
		{
			name = source.name;
			color = source.color;
			mainTexture = source.mainTexture;
			renderQueue = source.renderQueue;
			shader = source.shader;
		}
	}

	public enum FontStyle { Normal, Bold, Italic, BoldAndItalic }

	public class Font : Object
	{
		public void RequestCharactersInTexture(string characters, int size = 0, FontStyle style = FontStyle.Normal) { }
	}
}
