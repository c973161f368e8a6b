// Stand-in for the Unity engine's rendering components (renderers, meshes, cameras, animators): they hold their
// state for real; nothing is drawn.
namespace UnityEngine
{
	public class RuntimeAnimatorController : Object { }
	public class Renderer : Component { }
	public class MeshRenderer : Renderer { }
	public class MeshFilter : Component { }
}
