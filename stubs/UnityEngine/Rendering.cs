// Stand-in for the game engine's rendering types (UnityEngine): Renderer, SkinnedMeshRenderer, Material, Texture, Texture2D,
// RenderTexture, Mesh, MeshFilter, Bounds. Nothing is drawn; they hold the values the scripts set and read.
using System;
using System.IO;

namespace UnityEngine
{
	public struct Bounds
	{
		public Vector3 center;
		public Vector3 size;

		public Bounds(Vector3 center, Vector3 size)
		{
			this.center = center;
			this.size = size;
		}

		public Vector3 extents { get { return size * 0.5f; } }
	}

	public class Texture : Object
	{
		public int width = 1;
		public int height = 1;
	}

	public class Texture2D : Texture
	{
		private byte[] m_FileBytes = new byte[0];

		/// <summary>The bytes of the image file it was loaded from (no encoder; empty when not loaded from a file).</summary>
		public byte[] EncodeToPNG()
		{
			return (byte[])m_FileBytes.Clone();
		}

		/// <summary>Resources.Load of an image file: its name and its file's bytes.</summary>
		internal static Texture2D LoadFile(string path)
		{
			Texture2D tex = new Texture2D();
			tex.name = Path.GetFileNameWithoutExtension(path);
			tex.m_FileBytes = File.ReadAllBytes(path);
			return tex;
		}
	}

	public enum RenderTextureFormat
	{
		ARGB32 = 0,
		Depth = 1,
		ARGBHalf = 2
	}

	public enum RenderTextureReadWrite
	{
		Default = 0,
		Linear = 1,
		sRGB = 2
	}

	public class RenderTexture : Texture
	{
		public RenderTexture(int width, int height, int depth, RenderTextureFormat format, RenderTextureReadWrite readWrite)
		{
			this.width = width;
			this.height = height;
		}

		/// <summary>Nothing is kept, so nothing is discarded.</summary>
		public void DiscardContents()
		{
		}

		/// <summary>Nothing is held, so nothing is released.</summary>
		public void Release()
		{
		}
	}

	public class Material : Object
	{
		internal Renderer m_Owner;

		public Texture mainTexture;
		public Color color = Color.white;

		internal Material()
		{
		}

		public Material(Material source)
		{
			name = source.name;
			mainTexture = source.mainTexture;
			color = source.color;
		}

		/// <summary>Resources.Load of a .mat file: a material named after the file.</summary>
		internal static Material LoadFile(string path)
		{
			Material mat = new Material();
			mat.name = Path.GetFileNameWithoutExtension(path);
			return mat;
		}
	}

	public class Renderer : Component
	{
		private Material m_Material;

		public bool enabled = true;

		/// <summary>The assigned material, shared with whatever else uses it.</summary>
		public Material sharedMaterial
		{
			get { return m_Material; }
			set { m_Material = value; }
		}

		/// <summary>As in the engine, the first read gives this renderer its own copy of the shared material.</summary>
		public Material material
		{
			get
			{
				if(m_Material == null || !ReferenceEquals(m_Material.m_Owner, this))
				{
					Material own = m_Material != null ? new Material(m_Material) : new Material();
					if(m_Material != null)
						own.name = m_Material.name + " (Instance)";
					own.m_Owner = this;
					m_Material = own;
				}
				return m_Material;
			}
			set { m_Material = value; }
		}

		/// <summary>A box the size of the transform's lossyScale at its position.</summary>
		public Bounds bounds
		{
			get
			{
				Vector3 s = transform.lossyScale;
				return new Bounds(transform.position, new Vector3(Math.Abs(s.x), Math.Abs(s.y), Math.Abs(s.z)));
			}
		}

		/// <summary>Draws nothing.</summary>
		public void Render(int material)
		{
		}
	}

	public class Mesh : Object
	{
		internal MeshFilter m_Owner;
		private Vector2[] m_UV = new Vector2[0];

		public Mesh()
		{
		}

		internal Mesh(Mesh source)
		{
			name = source.name + " Instance";
			m_UV = (Vector2[])source.m_UV.Clone();
		}

		/// <summary>Get and set both copy the array, as in the engine.</summary>
		public Vector2[] uv
		{
			get { return (Vector2[])m_UV.Clone(); }
			set { m_UV = value != null ? (Vector2[])value.Clone() : new Vector2[0]; }
		}
	}

	public class MeshFilter : Component
	{
		private Mesh m_Mesh;

		public Mesh sharedMesh
		{
			get { return m_Mesh; }
			set { m_Mesh = value; }
		}

		/// <summary>As in the engine, the first read gives this filter its own copy of the shared mesh.</summary>
		public Mesh mesh
		{
			get
			{
				if(m_Mesh == null || !ReferenceEquals(m_Mesh.m_Owner, this))
				{
					Mesh own = m_Mesh != null ? new Mesh(m_Mesh) : new Mesh();
					own.m_Owner = this;
					m_Mesh = own;
				}
				return m_Mesh;
			}
			set { m_Mesh = value; }
		}
	}

	public class SkinnedMeshRenderer : Renderer
	{
		public Mesh sharedMesh;
	}
}
