// Stand-in for the Unity engine's rendering components (renderers, meshes, lines, particle systems, cameras): they
// hold their state for real and nothing is drawn. A renderer's bounds come from its mesh and transform; a camera's
// projections (world to screen and viewport points, screen rays) are computed from its transform, its field of view
// or orthographic size and the screen's size.
using System.Collections.Generic;
using System.Linq;

namespace UnityEngine
{
	public class RuntimeAnimatorController : Object { }

	public class Renderer : Component
	{
		Material[] m_Materials = new Material[0];
		// A property, so that Instantiate (which copies the serialized fields) leaves the copy to make its own instances.
		bool instanced { get; set; }

		public Material sharedMaterial
		{
			get => m_Materials.Length > 0 ? m_Materials[0] : null;
			set { if (m_Materials.Length == 0) m_Materials = new Material[1]; m_Materials[0] = value; instanced = false; }
		}
		public Material[] sharedMaterials
		{
			get => (Material[])m_Materials.Clone();
			set { m_Materials = value != null ? (Material[])value.Clone() : new Material[0]; instanced = false; }
		}
		/// <summary>The renderer's own copies of its materials, made on first use as in Unity (a blank one where it has none:
		/// the art is missing).</summary>
		public Material material
		{
			get { Instance(); return m_Materials[0]; }
			set => sharedMaterial = value;
		}
		public Material[] materials
		{
			get { Instance(); return (Material[])m_Materials.Clone(); }
			set => sharedMaterials = value;
		}

		void Instance()
		{
			if (m_Materials.Length == 0) m_Materials = new[] { new Material((Shader)null) { name = "Default-Material" } };
			if (instanced) return;
			for (int i = 0; i < m_Materials.Length; i++)
				if (m_Materials[i] != null) m_Materials[i] = new Material(m_Materials[i]) { name = m_Materials[i].name + " (Instance)" };
			instanced = true;
		}

		/// <summary>Seen by an enabled camera: the middle or a corner of its bounds falls inside the camera's view.</summary>
		public bool isVisible
		{
			get
			{
				if (!gameObject.activeInHierarchy) return false;
				Bounds b = WorldBounds();
				foreach (Camera camera in Camera.Enabled())
				{
					if (camera.Sees(b.center)) return true;
					for (int i = 0; i < 8; i++)
					{
						Vector3 corner = b.center + Vector3.Scale(b.extents, new Vector3((i & 1) == 0 ? -1 : 1, (i & 2) == 0 ? -1 : 1, (i & 4) == 0 ? -1 : 1));
						if (camera.Sees(corner)) return true;
					}
				}
				return false;
			}
		}

		/// <summary>The world box around its mesh (a point at its position where it has none).</summary>
		internal Bounds WorldBounds()
		{
			Mesh mesh = LocalMesh();
			if (mesh == null) return new Bounds(transform.position, Vector3.zero);
			return Physics.BoxShape(transform, mesh.bounds.center, mesh.bounds.size).AABB();
		}

		internal virtual Mesh LocalMesh() => gameObject.GetComponent<MeshFilter>()?.SharedMesh;
	}

	public class MeshRenderer : Renderer { }

	public class SkinnedMeshRenderer : Renderer
	{
		Mesh m_Mesh;
		Transform[] m_Bones = new Transform[0];
		Transform m_RootBone;

		public Mesh sharedMesh { get => m_Mesh; set => m_Mesh = value; }
		public Transform[] bones { get => m_Bones; set => m_Bones = value ?? new Transform[0]; }
		public Transform rootBone { get => m_RootBone; set => m_RootBone = value; }

		internal override Mesh LocalMesh() => m_Mesh;
	}

	/// <summary>Its shared mesh is set from scene files.</summary>
	public class MeshFilter : Component
	{
		Mesh sharedMesh;
		bool instanced { get; set; }

		internal Mesh SharedMesh => sharedMesh;

		/// <summary>The filter's own copy of its mesh, made on first use as in Unity.</summary>
		public Mesh mesh
		{
			get
			{
				if (sharedMesh == null) { sharedMesh = new Mesh { name = "Mesh" }; instanced = true; }
				if (!instanced)
				{
					sharedMesh = new Mesh { name = sharedMesh.name + " Instance", vertices = sharedMesh.vertices, triangles = sharedMesh.triangles, bounds = sharedMesh.bounds };
					instanced = true;
				}
				return sharedMesh;
			}
		}
	}

	public class LineRenderer : Renderer
	{
		readonly Vector3[] positions = new Vector3[2];

		public void SetPosition(int index, Vector3 position) => positions[index] = position;
	}

	/// <summary>Emits nothing; Play and Stop (of it and its children) are kept.</summary>
	public class ParticleSystem : Component
	{
		internal bool playing { get; set; }

		public void Play()
		{
			foreach (ParticleSystem p in gameObject.GetComponentsInChildren<ParticleSystem>(true)) p.playing = true;
		}

		public void Stop()
		{
			foreach (ParticleSystem p in gameObject.GetComponentsInChildren<ParticleSystem>(true)) p.playing = false;
		}
	}

	public class Camera : Behaviour
	{
		float m_FieldOfView = 60f;
		bool m_Orthographic;
		float m_OrthographicSize = 5f;
		float m_Near = 0.3f;
		float farClipPlane = 1000f;
		int m_CullingMask = -1;

		public float fieldOfView { get => m_FieldOfView; set => m_FieldOfView = value; }
		public bool orthographic { get => m_Orthographic; set => m_Orthographic = value; }
		public float orthographicSize { get => m_OrthographicSize; set => m_OrthographicSize = value; }
		public float nearClipPlane { get => m_Near; set => m_Near = value; }
		public int cullingMask { get => m_CullingMask; set => m_CullingMask = value; }

		/// <summary>The first enabled camera tagged "MainCamera".</summary>
		public static Camera main => Enabled().FirstOrDefault(c => c.CompareTag("MainCamera"));

		internal static IEnumerable<Camera> Enabled()
		{
			foreach (GameObject go in Engine.SceneObjects())
			{
				if (!go.activeInHierarchy) continue;
				foreach (Component c in go.components)
					if (c is Camera camera && !camera.destroyed && camera.enabled) yield return camera;
			}
		}

		static float Aspect => (float)Screen.width / Mathf.Max(Screen.height, 1);
		float TanHalf => Mathf.Tan(m_FieldOfView * 0.5f * Mathf.Deg2Rad);

		/// <summary>(0,0) at the bottom left of the view, (1,1) at the top right; z is the depth in front of the camera.</summary>
		public Vector3 WorldToViewportPoint(Vector3 position)
		{
			Vector3 v = Quaternion.Inverse(transform.rotation) * (position - transform.position);
			float h = m_Orthographic ? m_OrthographicSize : (Mathf.Abs(v.z) < 1e-6f ? 1e-6f : v.z) * TanHalf, w = h * Aspect;
			return new Vector3((v.x / w + 1f) * 0.5f, (v.y / h + 1f) * 0.5f, v.z);
		}

		public Vector3 WorldToScreenPoint(Vector3 position)
		{
			Vector3 v = WorldToViewportPoint(position);
			return new Vector3(v.x * Screen.width, v.y * Screen.height, v.z);
		}

		/// <summary>From the near plane through the screen point (straight ahead for an orthographic camera).</summary>
		public Ray ScreenPointToRay(Vector3 position)
		{
			float nx = position.x / Screen.width * 2f - 1f, ny = position.y / Screen.height * 2f - 1f;
			float h = m_Orthographic ? m_OrthographicSize : m_Near * TanHalf, w = h * Aspect;
			Vector3 origin = transform.position + transform.rotation * new Vector3(nx * w, ny * h, m_Near);
			return new Ray(origin, m_Orthographic ? transform.forward : origin - transform.position);
		}

		internal bool Sees(Vector3 point)
		{
			Vector3 v = WorldToViewportPoint(point);
			return v.z >= m_Near && v.z <= farClipPlane && v.x >= 0 && v.x <= 1 && v.y >= 0 && v.y <= 1;
		}
	}
}
