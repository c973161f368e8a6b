/*
 * Central UI hub, kept alive across scenes as a single static instance. Every message it receives
 * is first passed unchanged to its subscribers; navigation messages then set currentPage and are
 * followed by a SetPage event naming the new page. It also owns the Instantiator holding the
 * current UI prefab: Start loads the loading prefab where one is configured, and a level load or
 * page request swaps in the base or battle prefab, depending on the instantiation mode. It
 * subscribes to the scene manager and to each Instantiator it creates, so their events come back
 * through Reaction.
 */
using System.Collections;
using System.Collections.Generic;
using UnityEngine;

namespace CyreLor.UI
{
	/// <summary>
	/// Mainf UI controller. Getting messages from server, and instantiating pages
	/// </summary>
	public class UIMain : MonoBehaviour, IUI, IStatic, ISender, ISubscriber
	{
		/// <summary>
		/// SceneLoading swaps the prefab on LevelLoaded; PageChanging swaps it on RequestPage.
		/// </summary>
		[SerializeField] private UIInstantiateMode mode = UIInstantiateMode.SceneLoading;

		[SerializeField] private Page currentPage;
		[SerializeField] private Page startPage = Page.Login;

		[SerializeField] private string pathToLoading = "UI/Parts/Loading";
		[SerializeField] private string pathToBase = "UI/Parts/Base";
		[SerializeField] private string pathToBattle = "UI/Parts/Battle";
		[SerializeField] private Canvas canvas;

		private string currentPath = "";
		private List<ISubscriber> subscribers;
		private Instantiator instantiator;

		/// <summary>
		/// Canvas scale factor, for converting between canvas units and screen pixels.
		/// </summary>
		public float K { get { return canvas.scaleFactor; } }

		public Page CurrentPage
		{
			get { return currentPage; }
		}

		public Canvas Canvas
		{
			get { return canvas; }
		}

		/// <summary>
		/// Get messages from server and replace it to pages
		/// </summary>
		public virtual void Reaction(Message message, params object[] parameters)
		{
			// Subscribers see the original message before any SetPage it leads to.
			Event(message, parameters);

			switch(message)
			{
				case Message.SignIn:
					currentPage = Page.Base;
					Event(Message.SetPage, currentPage);
					break;
				case Message.ToHangar:
					currentPage = Page.Base;
					Event(Message.SetPage, currentPage);
					break;
				case Message.ToShop:
					currentPage = Page.Shop;
					Event(Message.SetPage, Page.Shop);
					break;
				case Message.ToEquipment:
					currentPage = Page.Equipment;
					Event(Message.SetPage, currentPage);
					break;
				case Message.ToGameMode:
					currentPage = Page.GameMode;
					Event(Message.SetPage, currentPage);
					break;
				case Message.ToSettings:
					currentPage = Page.Settings;
					Event(Message.SetPage, currentPage);
					break;
				case Message.ToBattle:
					currentPage = Page.Loading;
					Event(Message.SetPage, currentPage);
					break;
				case Message.ExitMenu:
					currentPage = Page.ExitMenu;
					Event(Message.SetPage, currentPage);
					break;
				case Message.LevelLoaded:
					if(mode == UIInstantiateMode.SceneLoading)
					{
						// The first bool argument tells whether the loaded level is a battle,
						// which chooses both the prefab and the page.
						Instantiate(parameters.Get<bool>(0) ? pathToBattle : pathToBase);
						currentPage = parameters.Get<bool>(0) ? Page.Battle : Page.Base;
						Event(Message.SetPage, currentPage, parameters);
					}
					break;
				case Message.ApplyExitWindow:
					// Subscribers get the window text and target page first, then the ApplyExit
					// page with the original arguments attached.
					Event(Message.ApplyExitWindowData, parameters.Get<string>(0), parameters.Get<Page>(0));
					currentPage = Page.ApplyExit;
					Event(Message.SetPage, currentPage, parameters);
					break;
				case Message.OptionOk:
				case Message.OptionCancel:
					// Leaving options returns to the exit menu if that was the last page recorded
					// by the game state handler, otherwise to the base.
					if(StaticType.GameStateHandler.Instance<IGameStateHandler>().LastPage == Page.ExitMenu)
						currentPage = Page.ExitMenu;
					else
						currentPage = Page.Base;

					Event(Message.SetPage, currentPage);
					break;
				case Message.ApplyWindowCancel:
					currentPage = StaticType.GameStateHandler.Instance<IGameStateHandler>().LastPage;
					Event(Message.SetPage, currentPage);
					break;
				case Message.ExitMenuReturn:
					currentPage = Page.Battle;
					Event(Message.SetPage, currentPage);
					break;
				case Message.TranslateAll:
					if(currentPage != Page.Battle)
						StartCoroutine(LoadedRoutine());
					break;
				case Message.RequestPage:
					currentPage = parameters.Get<Page>(0);
					Debug.LogFormat("Request page [{0}]", currentPage.ToString().FormatString("color:magenta"));

					// When a cursor controller exists, the cursor is shown on every page except
					// Battle.
					if(StaticType.CursorController.Exists())StaticType.CursorController.Instance<ICursorController>().EnableCursor(currentPage != Page.Battle);
					Event(Message.SetPage, parameters);
					break;
				case Message.Annoncement:
				case Message.LevelLoading:
				case Message.ApplyWindowApply:
				case Message.Highlighted:
					break;
			}

			// Runs after the switch, so currentPage already holds the requested page; pages other
			// than Base, Battle and LoadingScreen keep the current prefab.
			if(mode == UIInstantiateMode.PageChanging)
			{
				if(message == Message.RequestPage)
				{
					switch(currentPage)
					{
						case Page.Base:
							Instantiate(pathToBase);
							break;
						case Page.Battle:
							Instantiate(pathToBattle);
							break;
						case Page.LoadingScreen:
							Instantiate(pathToLoading);
							break;
					}
				}
			}

			// SelectItem is handled by message type: a request opens the shop and an answer goes
			// back to the base.
			if(message == Message.SelectItem)
			{
				switch(parameters.Get<MessageType>(0))
				{
					case MessageType.Request:
						currentPage = Page.Shop;
						Event(Message.SetPage, currentPage);
						break;
					case MessageType.Answer:
						currentPage = Page.Base;
						Event(Message.SetPage, currentPage);
						break;
				}
			}
		}

		public string Description
		{
			get
			{
				return "[UIMain] " + name;
			}
			set
			{
				name = value;
			}
		}

		public List<ISubscriber> Subscribers
		{
			get
			{
				if(subscribers == null)
					subscribers = new List<ISubscriber>();

				return subscribers;
			}
		}

		public void AddSubscriber(ISubscriber subscriber)
		{
			if(Subscribers.Contains(subscriber))
				return;

			Subscribers.Add(subscriber);
		}

		public void RemoveSubscriber(ISubscriber subscriber)
		{
			Subscribers.Remove(subscriber);
		}

		public void Event(Message type, params object[] parameters)
		{
			for(int i = 0; i<Subscribers.Count; i++)
			{
				Subscribers[i].Reaction(type, parameters);
			}
		}

		#region Statics
		public StaticType StaticType
		{
			get { return CyreLor.StaticType.UI; }
		}

		public void SaveInstance()
		{
			StaticContainer.Set(this.StaticType, this);
		}

		public void DeleteInstance()
		{
			StaticContainer.Set(this.StaticType, null);
		}
		#endregion

		public bool IsEmpty { get { return false; } }

		private void Awake()
		{
			// A second UIMain destroys its own object, leaving the registered instance as the only
			// one.
			if(StaticType.UI.Exists() && StaticType.UI.Instance() != this)
			{
				Destroy(gameObject);
				return;
			}

			SaveInstance();
			DontDestroyOnLoad(this);
		}

		private void Start()
		{
			StaticType.SceneManager.AddSubscriber(this);
			AddSubscriber(StaticType.Localization.Instance());
			// An empty loading path skips the loading prefab and loads the battle or base prefab,
			// depending on whether the scene manager reports a battle.
			Instantiate(pathToLoading.IsNullOrEmpty() ? StaticType.SceneManager.Instance<ISceneManager>().InBattle ? pathToBattle : pathToBase : pathToLoading);
		}

		private IEnumerator LoadedRoutine()
		{
			yield return new WaitForEndOfFrame();
		}

		private void Instantiate(string path)
		{
			// A repeated request for the loaded path does nothing, so the current prefab is not
			// rebuilt.
			if(currentPath == path)
				return;

			Debug.Log(name + " Instantiate: " + path);

			currentPath = path;

			if(instantiator != null)
			{
				// Objects from the previous prefab are destroyed before the new one is created,
				// and the hub then listens to the new instantiator.
				instantiator.DestroyAll();
			}

			instantiator = Instantiator.Create(gameObject, path);
			instantiator.AddSubscriber(this);
		}

		private void OnDestroy()
		{
			// Only the registered instance clears the static slot, so a destroyed duplicate leaves
			// the real hub in place.
			if(!StaticContainer.Get(this.StaticType).Equals(this))
				return;

			DeleteInstance();
		}
	}
}
