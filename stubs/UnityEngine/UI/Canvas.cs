// Stand-in for the Unity engine's canvas components (UnityEngine.Canvas, UnityEngine.CanvasGroup): they hold their
// settings; a CanvasGroup that is not interactable disables the Selectables below it, one that does not block raycasts
// lets no pointer reach them (see UIInteraction). Nothing is drawn.
namespace UnityEngine
{
	public sealed class Canvas : Behaviour
	{
		[SerializeField] int m_SortingOrder;
		[SerializeField] float m_ScaleFactor = 1f;

		public int sortingOrder { get => m_SortingOrder; set => m_SortingOrder = value; }
		public float scaleFactor { get => m_ScaleFactor; set => m_ScaleFactor = value; }

		internal override void OnAddedInternal()
		{
			if (!(transform is RectTransform)) Engine.MakeRect(gameObject);
		}
	}

	public sealed class CanvasGroup : Behaviour
	{
		[SerializeField] float m_Alpha = 1f;
		[SerializeField] bool m_Interactable = true;
		[SerializeField] bool m_BlocksRaycasts = true;

		public float alpha { get => m_Alpha; set => m_Alpha = value; }
		public bool interactable { get => m_Interactable; set => m_Interactable = value; }
		public bool blocksRaycasts { get => m_BlocksRaycasts; set => m_BlocksRaycasts = value; }

		/// <summary>Whether every enabled group from this object up lets the Selectables on it be used.</summary>
		internal static bool AllowsInteraction(GameObject go)
		{
			for (Transform t = go.transform; t != null; t = t.parent)
				foreach (CanvasGroup group in t.gameObject.GetComponents<CanvasGroup>())
					if (group.enabled && !group.m_Interactable) return false;
			return true;
		}

		/// <summary>Whether an enabled group from this object up keeps the pointer from reaching it.</summary>
		internal static bool BlocksPointer(GameObject go)
		{
			for (Transform t = go.transform; t != null; t = t.parent)
				foreach (CanvasGroup group in t.gameObject.GetComponents<CanvasGroup>())
					if (group.enabled && !group.m_BlocksRaycasts) return true;
			return false;
		}
	}
}
