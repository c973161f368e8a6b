/*
 * Base for UI components: it runs Init once from Awake to cache the RectTransform and gives
 * subclasses lazily cached access to shared services and reference data. The getter, static and
 * item helpers only forward to ExtensionsBase or the item type, so derived classes can call them
 * without naming those classes. Because of ExecuteInEditMode, Awake and Init also run in the
 * editor.
 */
using UnityEngine;

namespace CyreLor.UI
{
	/// <summary>
	/// UI parent. Base caching interfaces to make it global
	/// </summary>
	[ExecuteInEditMode]
	public class UIBase : MonoBehaviour
	{
		/// <summary>
		/// Id of the tutorial data fetched by the DataTutorial property on first use.
		/// </summary>
		[SerializeField] private string dataTutorialId = "tutorials.main";

		[SerializeField] protected RectTransform rectTransform;
		[SerializeField] protected bool inited;

		private IPayer payer;
		private IUI ui;
		private IMainCamera mainCamera;
		private IResourcesLoader resourcesLoader;
		private DataTutorial dataTutorial;

		/// <summary>
		/// Each service property looks its instance up only while its cache is null, so a missing
		/// service is searched for again on every access.
		/// </summary>
		protected IPayer Payer
		{
			get
			{
				if(payer == null)
					payer = StaticType.ProfileCommon.Instance<IProfileCommon>();

				return payer;
			}
		}

		protected IUI UI
		{
			get
			{
				if(ui == null)
					ui = StaticType.UI.Instance<IUI>();

				return ui;
			}
		}

		protected IMainCamera MainCamera
		{
			get
			{
				if(mainCamera == null)
					mainCamera = StaticType.MainCamera.Instance<IMainCamera>();

				return mainCamera;
			}
		}

		public IResourcesLoader ResourcesLoader
		{
			get
			{
				if(resourcesLoader == null)
					resourcesLoader = StaticType.ResourcesLoader.Instance<IResourcesLoader>();

				return resourcesLoader;
			}
		}

		protected DataTutorial DataTutorial
		{
			get
			{
				if(dataTutorial == null)
					dataTutorial = GetData<DataTutorial>(ReferenceType.Tutorials, dataTutorialId);

				return dataTutorial;
			}
		}

		/// <summary>
		/// sizeDelta equals the rect's real size only when its anchors meet; with stretched anchors
		/// these return the difference from the anchored area instead.
		/// </summary>
		protected float Width
		{
			get
			{
				return rectTransform.sizeDelta.x;
			}
		}

		protected float Height
		{
			get
			{
				return rectTransform.sizeDelta.y;
			}
		}

		protected virtual void Awake()
		{
			Init();
		}

		/// <summary>
		/// Overrides call base.Init so the RectTransform is still cached; inited stops a second
		/// run.
		/// </summary>
		protected virtual void Init()
		{
			if(inited) return;
			rectTransform = GetComponent<RectTransform>();
			inited = true;
		}

		#region Getters
		public T GetRef<T>(ReferenceType type, string id) where T : Reference
		{
			return ExtensionsBase.GetRef<T>(type, id);
		}

		public T GetRefs<T>(ReferenceType type) where T : ReferenceCollection
		{
			return ExtensionsBase.GetRefs<T>(type);
		}

		public T GetData<T>(ReferenceType type, string id) where T : Data
		{
			return ExtensionsBase.GetData<T>(type, id);
		}

		public T GetDatas<T>(ReferenceType type) where T : DataCollection
		{
			return ExtensionsBase.GetDatas<T>(type);
		}

		protected T Instance<T>(StaticType type)
		{
			return ExtensionsBase.Instance<T>(type);
		}
		#endregion

		#region Statics
		protected void Reaction(StaticType type, Message message, params object[] parameters)
		{
			ExtensionsBase.Reaction(type, message, parameters);
		}

		protected void AddSubscriber(StaticType type, ISubscriber subscriber)
		{
			ExtensionsBase.AddSubscriber(type, subscriber);
		}

		protected void RemoveSubscriber(StaticType type, ISubscriber subscriber)
		{
			ExtensionsBase.RemoveSubscriber(type, subscriber);
		}
		#endregion

		#region Items
		protected IUIItem Create(UIItemType type, Transform root, params object[] parameters)
		{
			return type.Create(root, parameters);
		}

		protected T Create<T>(UIItemType type, Transform root, params object[] parameters) where T : IUIItem
		{
			return type.Create<T>(root, parameters);
		}
		#endregion
	}
}
