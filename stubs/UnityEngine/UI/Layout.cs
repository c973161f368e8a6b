// Stand-in for Unity UI's layout and scaling components (UnityEngine.UI: CanvasScaler, ScrollRect, VerticalLayoutGroup,
// GridLayoutGroup, ContentSizeFitter, LayoutElement): they hold the settings that the code reads and writes; no layout
// is computed, since nothing is drawn.
namespace UnityEngine.UI
{
	public class CanvasScaler : MonoBehaviour
	{
		[SerializeField] Vector2 m_ReferenceResolution = new Vector2(800, 600);

		public Vector2 referenceResolution { get => m_ReferenceResolution; set => m_ReferenceResolution = value; }
	}

	public class ScrollRect : MonoBehaviour
	{
		[SerializeField] bool m_Vertical = true;
		[SerializeField] float m_VerticalNormalizedPosition = 1f;

		public bool vertical { get => m_Vertical; set => m_Vertical = value; }
		public float verticalNormalizedPosition { get => m_VerticalNormalizedPosition; set => m_VerticalNormalizedPosition = value; }
	}

	public class VerticalLayoutGroup : MonoBehaviour
	{
		[SerializeField] float m_Spacing;

		public float spacing { get => m_Spacing; set => m_Spacing = value; }
	}

	public class GridLayoutGroup : MonoBehaviour { }

	public class ContentSizeFitter : MonoBehaviour { }

	public class LayoutElement : MonoBehaviour
	{
		[SerializeField] float m_PreferredWidth = -1f;
		[SerializeField] float m_PreferredHeight = -1f;

		public float preferredWidth { get => m_PreferredWidth; set => m_PreferredWidth = value; }
		public float preferredHeight { get => m_PreferredHeight; set => m_PreferredHeight = value; }
	}
}
