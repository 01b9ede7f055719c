// Stand-in for Unity 4's rendering classes: renderers, materials, textures, meshes, GUI textures, text meshes and particles hold their values; nothing is drawn.
namespace UnityEngine
{
	public class Texture : Object { }

	public class Texture2D : Texture
	{
		Color[] pixels;
		readonly int width, height;
		public Texture2D(int width, int height) { this.width = width; this.height = height; pixels = new Color[width * height]; }
		public void SetPixel(int x, int y, Color color) { if (x >= 0 && y >= 0 && x < width && y < height) pixels[y * width + x] = color; }
		public void Apply() { }
	}

	public class Material : Object
	{
		public Color color = Color.white;
		public Texture mainTexture;
		public Material(Material source) { name = source.name; color = source.color; mainTexture = source.mainTexture; }

		// Engine's part (for the example):
		public Material() { name = "Material"; }
	}

	public class Renderer : Component
	{
		public bool enabled = true;
		Material shared, instance;
		object instanceOf;
		readonly object self = new object();	// not copied by Instantiate, so a copy makes its own material

		public Material sharedMaterial { get { return shared; } set { shared = value; instance = null; } }

		// Copies the shared material for this renderer on first read and keeps using that copy.
		public Material material
		{
			get
			{
				if (instance == null || instanceOf != self || shared != instance)
				{
					instance = shared == null ? new Material { name = "Default" } : new Material(shared);
					instance.name += " (Instance)";
					shared = instance;
					instanceOf = self;
				}
				return instance;
			}
			set { shared = instance = value; instanceOf = self; }
		}
	}

	public class MeshRenderer : Renderer { }

	public class TrailRenderer : Renderer
	{
		public float time;
	}

	public class Mesh : Object
	{
		public Vector3[] vertices, normals;
		public int[] triangles;
		public Vector2[] uv;
	}

	public class MeshFilter : Component
	{
		public Mesh mesh;
	}

	public class GUITexture : Behaviour
	{
		public Rect pixelInset;
		public Color color = new Color(0.5f, 0.5f, 0.5f, 0.5f);
		public Texture texture;
	}

	public class TextMesh : Component
	{
		public string text = "";
	}

	public struct Particle
	{
		public Vector3 position;
		public Color color;
		public float energy;
	}

	public class ParticleEmitter : Component
	{
		public bool emit = true, enabled = true;
		Particle[] list = new Particle[0];

		public Particle[] particles { get { return (Particle[])list.Clone(); } set { list = value == null ? new Particle[0] : (Particle[])value.Clone(); } }

		// Adds count particles at the emitter's position.
		public void Emit(int count)
		{
			Particle[] more = new Particle[list.Length + count];
			list.CopyTo(more, 0);
			for (int i = list.Length; i < more.Length; i++) more[i] = new Particle { position = transform.position, color = Color.white, energy = 1 };
			list = more;
		}
	}
}
