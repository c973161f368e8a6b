/*
 * Tracks the shown UI page and the one before it, and turns page changes, button input and
 * confirm-dialog answers into messages for its subscribers, such as cursor locking, result
 * display, cancel and disconnect. On first Start it adds the UI instance as its own subscriber,
 * listens to the Input and UI senders and registers itself in StaticContainer; OnDestroy undoes
 * the listening and the registration.
 */
using System.Collections.Generic;
using UnityEngine;
using CyreLor.UI;

namespace CyreLor {
	public class GameStateHandler: MonoBehaviour, IGameStateHandler, IStatic, ISender, ISubscriber {
		[SerializeField]
		private PageRelationship[] pageRelations;
		[SerializeField]
		private Page currentPage;
		[SerializeField]
		private Page lastPage;
		private bool isLogin;
		private bool isInited;
		/// <summary>
		/// Set on entering Battle and cleared only on entering Base, so pages opened over a battle
		/// keep matching battle entries.
		/// </summary>
		private bool isBattle;

		public bool IsLogin {
			get {
				return isLogin;
			}
			set {
				isLogin = value;
			}
		}

		public Page CurrentPage {
			get {
				return currentPage;
			}
			set {
				currentPage = value;
			}
		}

		public Page LastPage {
			get {
				return lastPage;
			}
			set {
				lastPage = value;
			}
		}

		public string Description {
			get {
				return "[GameStateHandler]";
			}
			set {
				
			}
		}

		public List<ISubscriber> Subscribers {
			get {
				if(subscribers == null) {
					subscribers = new List<ISubscriber>();
				}

				return subscribers;
			}
		}

		private List<ISubscriber> subscribers = new List<ISubscriber>();

		public void AddSubscriber(ISubscriber subscriber) {
			if(subscribers.Contains(subscriber)) {
				return;
			}
			subscribers.Add(subscriber);
		}

		public void RemoveSubscriber(ISubscriber observer) {
			subscribers.Remove(observer);
		}

		public void Event(Message type, params object[] parameters) {
			for(int i = 0; i < subscribers.Count; i++) {
				subscribers[i].Reaction(type, parameters);
			}
		}

		public void Reaction(Message type, params object[] parameters) {
			switch(type) {
				case Message.SetPage: {
					// The old page is kept so Cancel can tell where the player came from.
					lastPage = currentPage;
					currentPage = parameters.Get<Page>();
					switch(currentPage) {
						case Page.Battle: {
							Event(Message.LockCursor, true);
							isBattle = true;
							break;
						}
						case Page.ExitMenu: {
							Event(Message.LockCursor, false);
							break;
						}
						case Page.ApplyExit: {
							Event(Message.LockCursor, false);
							break;
						}
						case Page.Login: {
							Event(Message.LockCursor, false);
							break;
						}
						case Page.Base: {
							isBattle = false;
							break;
						}
					}
					break;
				}
				case Message.Exit: {
					CloseGame();
					break;
				}
				case Message.Respawn: {
					if(!parameters.Get<bool>()) {
						return;
					}
					Event(Message.LockCursor, true);
					Event(Message.Annoncement, "iSpawn".Translate());
					break;
				}
				case Message.Button: {
					// CancelPage goes out before back-navigation, so subscribers still see the
					// page being left.
					if(parameters.Get<ButtonKey>() == ButtonKey.Cancel && parameters.Get<ButtonMode>() == ButtonMode.Down) {
						Event(Message.CancelPage, CurrentPage);
						SetPreviousPage(currentPage, lastPage);
					}

					if(parameters.Get<ButtonKey>() == ButtonKey.LightItems && parameters.Get<ButtonMode>() == ButtonMode.Down) {
						Event(Message.ShowDropedItem);
					}

					if(parameters.Get<ButtonKey>() == ButtonKey.Tab) {
						if(parameters.Get<ButtonMode>() == ButtonMode.Down) {
							if(CurrentPage == Page.Battle) {
								Event(Message.Result, true, ResultContext.TabPressed);
							}
						} else if(parameters.Get<ButtonMode>() == ButtonMode.Up) {
							if(CurrentPage == Page.Battle) {
								Event(Message.Result, false, ResultContext.TabPressed);
								Event(Message.LockCursor, true);
							}
						}
					}
					break;
				}
				case Message.ApplyWindowApply: {
					// The bool tells whether the dialog was confirmed; then page None quits and
					// page Base disconnects, while other pages do nothing.
					if(parameters.Get<bool>()) {
						var page = parameters.Get<Page>();
						if(page == Page.None) {
							Event(Message.Exit, true);
						} else if(page == Page.Base) {
							Event(Message.Disconnect);
						}
					}
					break;
				}
			}
		}

		public bool IsEmpty {
			get {
				return false;
			}
		}

		/// <summary>
		/// Takes the first entry for the current page whose battle flag matches and, outside
		/// battle, whose previous page equals LastPage; an entry for the current page also wins
		/// once LastPage equals the current page. E.g. current Settings, last Base, entry
		/// {Settings, Base, not battle} sends SetPage Base. With no match outside battle, LastPage
		/// becomes the current page, so the next Cancel hits that second rule.
		/// </summary>
		private void SetPreviousPage(Page currentPage, Page lastPage) {
			var pagePrev = Page.None;
			for(int i = 0; i < pageRelations.Length; i++) {
				if(pageRelations[i].CurrentPage == currentPage && (isBattle == pageRelations[i].IsBattleRelation)) {
					if(LastPage == pageRelations[i].PreviousPage || isBattle) {
						pagePrev = pageRelations[i].PreviousPage;
						break;
					} 
				}
				if(LastPage == currentPage && pageRelations[i].CurrentPage == currentPage) {
					pagePrev = pageRelations[i].PreviousPage;
					break;
				}
			}

			if(pagePrev != Page.None) {
				// Only the message is sent here; the page fields change when a SetPage message
				// reaches Reaction.
				Event(Message.SetPage, pagePrev);
			} else if(!isBattle) {
				LastPage = CurrentPage;
			}
		}

		public void CloseGame() {
			Event(Message.Disconnect);
			Application.Quit();
		}

		private void Awake() {
			DontDestroyOnLoad(gameObject);
		}

		private void Start() {
			if(!isInited) { 
				Init();
			}
		}

		private void OnDestroy() {
			StaticType.UI.RemoveSubscriber(this);
			StaticType.Input.RemoveSubscriber(this);
			DeleteInstance();
		}

		private void Init() {
			AddSubscriber(StaticType.UI.Instance());
			StaticType.Input.AddSubscriber(this);
			StaticType.UI.AddSubscriber(this);
			SaveInstance();
			Debug.Log("[GameStateHandler] Inited");
			isInited = true;
		}

		public StaticType StaticType {
			get {
				return StaticType.GameStateHandler;
			}
		}

		public void SaveInstance() {
			StaticContainer.Set(StaticType, this);
		}

		public void DeleteInstance() {
			StaticContainer.Set(StaticType, null);
		}
	}
}
