/*
 * Declares the contracts that game services and objects implement. The core pair is ISender, which
 * keeps a subscriber list and broadcasts a Message with an untyped parameter array through Event,
 * and ISubscriber, which receives such broadcasts in Reaction. IStatic joins both and adds
 * instance and type members, and most service interfaces build on it. Prices and requirements are
 * evaluated against an IPayer that supplies counts and data collections by ReferenceType. Units
 * reach their weapons through IWeaponSwitcher, IWeaponBehaviour and IWeaponData.
 */
using System;
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.UI;
using CyreLor;

namespace CyreLor
{
	/// <summary>
	/// UI items come in two generic overloads that differ only in the enum passed first, UIItemType
	/// or OptionElement; the enum type therefore decides which overload a call binds to.
	/// </summary>
	public interface IItemsFactory : IFactory
	{
		IUIItem Create(UIItemType type, Transform parent, params object[] parameters);

		/// <summary>
		/// T is constrained to IUIItem, so the result can be used as a typed item without a cast at
		/// the call site.
		/// </summary>
		T Create<T>(UIItemType type, Transform parent, params object[] parameters) where T : IUIItem;

		T Create<T>(OptionElement type, Transform parent, params object[] parameters) where T : IUIItem;
	}

	/// <summary>
	/// Both members locate data by the same AssetBundleType and path pair.
	/// </summary>
	public interface IJsonParcer : IStatic, ISender, ISubscriber
	{
		void SaveData<T>(T obj, AssetBundleType type, string path);

		T GetData<T>(AssetBundleType type, string path);
	}
	
	public interface ILocalization : IStatic, ISender, ISubscriber
	{
		/// <summary>
		/// Follows the Try pattern: the bool result says whether the key resolved, and the out
		/// value is assigned even when it returns false, as C# requires.
		/// </summary>
		bool TryLocalize(string key, out string value);

		List<SystemLanguage> GetAvailableLanguages();

		void SetSystemLanguage(SystemLanguage language);
	}
	
	public interface IMainCamera : IStatic, ISender, ISubscriber
	{
		ICameraEffecter Effecter { get; }
		
		Camera Camera { get; }

		Transform Transform { get; }

		Vector3 PointFromCamera { get; }

		void SetTarget(Transform target);
	}
	
	public interface IMapEntity : IEntity
	{
		/// <summary>
		/// Unlike the other map members this one has a setter, so availability can change after the
		/// map is created.
		/// </summary>
		bool IsAvailable { get; set; }
		
		bool IsBattle { get; }

		string Path { get; }

		string Location { get; }
		
		List<MapTheme> Themes { get; }

		MapType MapType { get; }

		Sprite IconSprite { get; }

		Sprite PictureSprite { get; }
	}
	
	/// <summary>
	/// Combines ITeam.Team with battle-wide state: a settable timer, team damage and respawn flags,
	/// and a registry of IHitPointsSystem objects kept through AddHPSystem and RemoveHPSystem.
	/// </summary>
	public interface IMaster : ITeam, IStatic, ISender, ISubscriber
	{
		CustomizeType[] SyncItems { get; }

		Clamper Timer { get; set; }

		bool TeamDamage { get; set; }

		bool Respawn { get; set; }

		INetPlayer GetPlayerByOwnerID(int id);

		void AddHPSystem(IHitPointsSystem hpSystem);

		void RemoveHPSystem(IHitPointsSystem hpSystem);

		void TransmitKill(Transform transform);

		/// <summary>
		/// Performer and target are passed as int ids, not object references.
		/// </summary>
		void Damage(int performerId, int targetId, float damage, ColliderType colliderType);
	}
	
	public interface IModel
	{
		Vector3 ParentPosition { get; }

		Vector3 ParentEulerAngles { get; }

		Transform Transform { get; }

		IIKElement[] IKElements { get; }

		RuntimeAnimatorController Controller { get; }

		List<IIKElement> GetIKByType(IKType type);
		
		/// <summary>
		/// The ModelPointType value chooses which of the ThirdPerson, FirstPerson or Shop points
		/// the model is placed at.
		/// </summary>
		void SetParent(Transform parent, ModelPointType type);

		void DestroySelf();
	}
	
	public interface IModule
	{
		bool MovePointToModule { get; }

		Transform CurrentTransform { get; }

		Transform HandPointPattern { get; }

		void PutIntoPoint(Transform point);
	}
	
	public interface IModulesController
	{
		IModule GetModule(ModuleSlot slot);
	}
	
	public interface IMusic : IStatic, ISender, ISubscriber
	{
		void Play(string placement);
	}
	
	public interface INavigation : IStatic, ISender, ISubscriber
	{
		/// <summary>
		/// Returns a new array per call; GetWayNonAlloc takes a caller-owned array instead, so a
		/// buffer can be reused between calls.
		/// </summary>
		Vector3[] GetWay(Vector3 origin, Vector3 point, IAI ai);

		int GetWayNonAlloc(Vector3 origin, Vector3 point, IAI ai, Vector3[] way);

		Vector3 GetPoint(Vector3 point);
	}
	
	public interface INetEventsDispatcher : IStatic, ISender, ISubscriber
	{
		/// <summary>
		/// RaiseEventAll is the second entry point with the same parameters; callers choose between
		/// the two by method, not by an argument.
		/// </summary>
		void RaiseEvent(NetEvent netEvent, params object[] parameters);

		void RaiseEventAll(NetEvent netEvent, params object[] parameters);
	}
	
	/// <summary>
	/// Holds both IsMine and IsLocal as separate flags, and also exposes an ISync that carries its
	/// own IsMine, NickName and Team.
	/// </summary>
	public interface INetPlayer : ISender
	{
		bool IsMine { get; }

		bool IsLocal { get; }

		int PlayerID { get; }

		int TeamID { get; set; }

		int WeaponId { get; }

		string NickName { get; }

		Vector3 LookPoint { get; }

		Transform Transform { get; }

		ISync Sync { get; }

		void SetStats(StatisticParameter parameter, float delta);
	}
	
	/// <summary>
	/// Holds an option's possible Values as untyped objects and its current Value as a Clamper;
	/// IsChanged is settable so Save and Load callers can track edits.
	/// </summary>
	public interface IOptionEntity : IEntity
	{
		void NewOption(int id, OptionType type, OptionsGroupType groupType, object[] values, Clamper value);

		void FillValues();

		void Load();

		void Save();

		bool IsChanged { get; set; }

		OptionsGroupType GroupType { get; }

		string Title { get; set; }

		object GetValue();

		OptionType Type { get; set; }

		object[] Values { get; set; }

		Clamper Value { get; set; }
	}
	
	public interface IOptions : IStatic, ISender, ISubscriber
	{
		void RequestOptions(OptionsGroupType group);

		float GetValue(OptionType type);
	}

	/// <summary>
	/// Every lookup is keyed by ReferenceType, and GetDatas&lt;T&gt; only accepts DataCollection
	/// subtypes.
	/// </summary>
	public interface IPayer
	{
		long GetDependence(ReferenceType dependenceReferenceType, string dependenceReferenceId);

		T GetDatas<T>(ReferenceType type) where T : DataCollection;
	}
	
	public interface IPickUpItem : ISender, ISubscriber
	{
		void PickUp();

		void Drop();

		bool Interact(IUnitController unit);
	}
	
	public interface IPickUpSender : ISender
	{
	}
	
	public interface IPickUpSubscriber : ISubscriber
	{
	}
	
	public interface IPickUpSettings
	{
		string Name { get; }

		ImpactType Type { get; }

		BuffInteractorType InteractorType { get; }

		Settings Settings { get; }
	}

	public interface IPickUpStorage : IStatic, ISender, ISubscriber
	{
        IPickUpSettings GetSettings(string name);
    }

	public interface IPlayer
	{
	}
	
	public interface IPlayerData : IStatic, ISender, ISubscriber
	{
		int ID { get; }

		int Weapon { get; set; }

		IDamageHandler DamageHandler { get; }

		void Suicide();
	}
	
	public interface IPrefabEntity : IEntity
	{
		string Subfolder { get; }

		string PrefabBase { get; }

		string PrefabBattle { get; }
	}
	
	/// <summary>
	/// Every operation takes the IPayer to evaluate against, so one price can be checked or paid
	/// for different payers.
	/// </summary>
	public interface IPrice
	{
		string Id { get; }

		string TextRight { get; }

		string TextLeft { get; }

		string Icon { get; }

		string ResourceId { get; }

		Color Color { get; }

		string IconBack { get; }

		/// <summary>
		/// Pay returns a bool and may also report through the optional callback; Do reports only
		/// through the callback. Omitting the callback passes null.
		/// </summary>
		bool Pay(IPayer payer, Action<bool> callback = null);

		void Do(IPayer payer, Action<bool> callback = null);
		
		bool Check(IPayer payer);
		
		double GetAmount(IPayer payer);
		
		string GetAmountString(IPayer payer);
	}
	
	public interface IProfile : IStatic, ISender, ISubscriber
	{
		int Slots { get; }

		int Expa { get; set; }

		int Credits { get; set; }

		string Login { get; set; }

		void AddExpa(int delta);

		int GetWeaponIdInSlot(WeaponSlot slot);

		bool ItemUsed(int itemID);

		int GetItemIdInSlot(CustomizeType type);

		void SetItemIdToSlot(CustomizeType type, int id);
	}
	
	/// <summary>
	/// Serialize and Deserealize use the same Dictionary&lt;string, object&gt; shape as IReference,
	/// and the profile also acts as an IPayer.
	/// </summary>
	public interface IProfileCommon : IStatic, ISender, ISubscriber, IPayer
	{
		void Deserealize(Dictionary<string, object> data);

		Dictionary<string, object> Serialize();

		string GetJSON();

		Dictionary<string, string> GetJSONValues();
	}

	public interface IQuestsController : IStatic
	{
	}
	
	public interface IRank
	{
		/// <summary>
		/// As a settable Action property, assigning with = replaces any earlier handler, while +=
		/// reads, combines and writes it back.
		/// </summary>
		Action OnUpdate { get; set; }
		
		string Name { get; }

		Sprite IconSprite { get; }

		double Cost { get; }

		Clamper Expa { get; set; }

		long Level { get; set; }

		ReferencePrices Rewards { get; }

		string Icon { get; }
	}
	
	public interface IRankSystem : IStatic, ISender, ISubscriber
	{
		IRank Current { get; }

		/// <summary>
		/// Overload choice follows the argument type: GetRank(150) binds to this int index
		/// overload, so an experience value must be passed as a double, such as 150.0, to reach
		/// GetRank(double).
		/// </summary>
		IRank GetRank(int index);

		IRank GetRank(double expa);
	}
	
	/// <summary>
	/// Serialize and Deserealize use a Dictionary&lt;string, object&gt; shape, and Order gives each
	/// reference a long sort key.
	/// </summary>
	public interface IReference
	{
		string Id { get; }
		
		long Order { get; }

		ReferenceType Type { get; }

		Data Data { get; }

		Dictionary<string, object> Serialize();

		void Deserealize(Dictionary<string, object> dictionary);
	}
	
	public interface IReferencesContainer : IStatic, ISender, ISubscriber
	{
		T GetRefs<T>(ReferenceType type) where T : ReferenceCollection;
	}
	
	/// <summary>
	/// Like IPrice, each query takes the IPayer to evaluate against; Count and Percent return
	/// doubles.
	/// </summary>
	public interface IRequirement
	{
		string Id { get; }

		string Icon { get; }

		string Description { get; }

		string Text(IPayer payer);

		bool Check(IPayer payer);

		double Count(IPayer payer);

		double Percent(IPayer payer);

		void Update(IPayer payer);
	}
	
	public interface IResearchEntity
	{
		ItemShopState State { get; set; }

		Cost Cost { get; }
	}
	
	public interface IResource
	{
		int ID { get; }

		string Path { get; }
	}
	
	public interface IResourcesContainer
	{
		IResource[] Resources { get; }
	}
	
	public interface IResourcesLoader : IStatic, ISender, ISubscriber
	{
		T Load<T>(string resourcePath) where T : UnityEngine.Object;
	}
	
	public interface IRespawnController : IStatic, ISender, ISubscriber
	{
		void Register(Spawn spawn);

		void UnRegister(Spawn spawn);

		/// <summary>
		/// Callers that omit checkDistance get 2, a value C# inserts at each call site.
		/// </summary>
		Transform GetPoint(int team, float checkDistance = 2);

		List<Transform> GetNear(int team, Vector3 position, float radius, int count);
	}
	
	public interface IRespawner : ISender, ISubscriber
	{
		int Team { get; }

		float ObstructionSize { get; }

		Clamper RespawnTime { get; }

		Vector3 InitialPosition { get; }

		Quaternion InitialRotation { get; }

		string SpawnTag { get; set; }

		Transform Transform { get; }

		void PickSpawnPoint();
	}
	
	public interface ISceneManager : IStatic, ISender, ISubscriber
	{
		bool InBattle { get; }

		IMapEntity CurrentMap { get; }

		List<IMapEntity> Maps { get; }

		string GetRandomMap();

		List<IMapEntity> GetMapsByType(MapType mapType);
	}
	
	/// <summary>
	/// Description is also declared on ISubscriber, so a class implementing both can satisfy both
	/// with one public property.
	/// </summary>
	public interface ISender
	{
		string Description { get; set; }

		List<ISubscriber> Subscribers { get; }

		void AddSubscriber(ISubscriber subscriber);

		void RemoveSubscriber(ISubscriber subscriber);

		/// <summary>
		/// Parameters are an untyped object array whose meaning depends on the Message, so
		/// receivers must cast each element by position.
		/// </summary>
		void Event(Message message, params object[] parameters);
	}
	
	public interface ISetsContainer : IStatic, ISender, ISubscriber
	{
		ICloakSet[] Sets { get; }
	}
	
	public interface ISettingGroup : ISender, ISubscriber
	{
		void Show(bool flag);

		OptionsGroupType Type { get; set; }
	}
	
	public interface ISettingsContainer
	{
		Clamper GetSetting(SettingName name);

		Settings GetSettings();

		void SetSettings(Settings settings);
	}
	
	public interface IShatter
	{
		void Shatter(Vector3 point);
	}
	
	public interface IShopEntity : IEntity
	{
		void Buy();

		void Sell();

		void Unlock();

		void SetEntityStatus();

		void Select();

		void Deselect();
		
		bool IsBuyAvailable();
		
		WeaponSlot Slot { get; set; }

		bool IsAvailable { get; }

		Cost Cost { get; set; }

		int Level { get; set; }

		string Title { get; }

		ItemShopState State { get; set; }

		ItemShopType ItemShopType { get; set; }

		bool IsNew { get; set; }
	}
	
	public interface IShopTabs : ISender
	{
		void Collapse();

		void Open();

		void Show(bool showFlag);

		void SetEnabled(bool state);

		ItemShopType ItemType { get; }
	}

	public interface ISoundSettings : ISubscriber
	{
		void Play(EffectTarget target);
	}
	
	public interface ISounds : IStatic, ISender, ISubscriber
	{
		GameObject GameObject { get; }

		AudioSource Play(int id, params object[] parameters);

		AudioClip GetClip(int id);
	}
	
	public interface IStackController : IStatic, ISender, ISubscriber
	{
		List<StackItem> StackBase { get; }

		void AddToBattleStack(int weaponId);

		int GetSlotID(int weaponID);

		/// <summary>
		/// Inverse of GetSlotID: one maps a weapon id to a slot id, this one maps a slot id back to
		/// a weapon id.
		/// </summary>
		int GetWeaponID(int slotID);

		List<StackItem> NormaliseStack();
	}
	
	/// <summary>
	/// Every interface here that lists ISender and ISubscriber beside IStatic gets nothing extra
	/// from the repetition, since IStatic already inherits both.
	/// </summary>
	public interface IStatic : ISender, ISubscriber
	{
		bool IsEmpty { get; }

		StaticType StaticType { get; }

		void SaveInstance();

		void DeleteInstance();
	}
	
	public interface ISubscriber
	{
		string Description { get; set; }
		
		void Reaction(Message message, params object[] parameters);
	}
	
	public interface ISummaryInfo : IStatic, ISender, ISubscriber
	{
		DataBonusSummary GetSummary(SettingName settingName);
	}
	
	public interface ISync : ISender, ISubscriber
	{
		bool IsMine { get; }

		int ViewID { get; }
		
		string NickName { get; }

		int Team { get; }
	}
	
	public interface ITeam
	{
		int Team { get; set; }
	}

	public interface ITeamManager : IStatic, ISender, ISubscriber
	{
		Team[] TeamsInBattle { get; }

		Player[] Players { get; }

		Color GetColor(int team);

		void AddScore(int team);

		void Defeat(int team);

		void Victory(int team);
	}
	
	public interface ITipEntity : IEntity
	{
		TipType Type { get; set; }

		string Title { get; set; }

		int Level { get; set; }

		float TimeToReading { get; set; }
	}
	
	public interface ITips : IStatic, ISender, ISubscriber
	{
		ITipEntity GetTip();

		string GetTipText();
	}
	
	public interface ITutorial : IStatic, ISender, ISubscriber
	{
		bool IsComplete { get; }
	}
	
	public interface ITweenAnimation : IStatic, ISender, ISubscriber
	{
		/// <summary>
		/// Stop receives only a Transform, so running tweens are identified by the Transform that
		/// was passed to Tween.
		/// </summary>
		void Tween(Transform transform, Action onEndCallback, TweenParameter parameter, Vector3 start, Vector3 target, float time, float delay, TweenMode mode, int cycles);

		void Stop(Transform transform);
	}
	
	public interface IUI : IStatic, ISender, ISubscriber
	{
		Page CurrentPage { get; }

		float K { get; }

		Canvas Canvas { get; }
	}
	
	public interface IUIItem
	{
		void Move(int index);

		void Initialize(params object[] parameters);

		void DestroySelf();

		int ID { get; set; }

		UIItemType ItemType { get; }
	}
	
	public interface IUnitController : ISender, ISubscriber
	{
		IAI AI { get; set; }

		bool Enabled { get; set; }
		
		bool IsMine { get; }

		Transform Transform { get; }

		string Name { get; }

		IWeaponSwitcher WeaponSwitcher { get; }

		int Team { get; }

		ISettingsContainer SettingsContainer { get; }

		void SetAxis(float x, float z);

		void AddSubscriberToWeapons(ISubscriber subscriber);
	}
	
	/// <summary>
	/// IPrefabEntity already extends IEntity, so listing IEntity again adds no members.
	/// </summary>
	public interface IUnitEntity : IBattleEntity, IPrefabEntity, IEntity
	{
		IWeaponEntity PrimaryWeapon { get; set; }
	}
	
	public interface IUnitsContainer
	{
	}
	
	public interface IUnitsLoader : IStatic, ISender, ISubscriber
	{		
		GameObject Create(int unitId, bool isMine, bool ai);

		GameObject GetRandomSpawn();
	}

	public interface IVibrationSystem : IStatic, ISender, ISubscriber
	{
		void Vibrate(long milliseconds);
	}
	
	public interface IWays : IStatic, ISender, ISubscriber
	{
		Way GetRandom();

		Way GetByIndex(int index);
	}

	public interface IWeapon
	{
		void Use();

		void UpdateTimer();
	}
	
	public interface IWeaponAdapter
	{
	}
	
	public interface IWeaponAction
	{
		void Execute();
	}
	
	/// <summary>
	/// Joins messaging with ITeam, so each weapon carries its own Team alongside the settable
	/// PerformerId.
	/// </summary>
	public interface IWeaponBehaviour : ISender, ISubscriber, ITeam
	{
		IWeaponData WeaponData { get; set; }

		ISettingsContainer SettingsContainer { get; }

		int PerformerId { get; set; }

		void SetParent(Transform parent, bool worldPositionStays);

		void AddSubscriberToWeapon(ISubscriber subscriber);

		void Refresh();

		void SetActive(bool value);
	}
	
	public interface IWeaponData
	{
		int Id { get; }

		string Name { get; }

		RuntimeAnimatorController AnimatorController { get; }

		Settings Settings { get; }

		Sprite IconSprite { get; }
	}
	
	/// <summary>
	/// Id here is a string, while IWeaponData.Id is an int, so the two cannot be compared directly.
	/// </summary>
	public interface IWeaponEntity : IBattleEntity, IPrefabEntity, IEntity
	{
		string Id { get; }

		WeaponClass WeaponClass { get; }

		WeaponSlot Slot { get; }
	}
	
	/// <summary>
	/// IWeaponAdapter declares no members, so callers must cast the result to a concrete type to
	/// use it.
	/// </summary>
	public interface IWeaponHandler : ISender, ISubscriber
	{
		int LastWeapon { get; set; }

		IWeaponAdapter GetWeaponAdapterById(int id);
	}
	
	public interface IWeaponModel : IModel
	{
		Animator Animator { get; }

		IModulesController ModulesController { get; }
	}
	
	public interface IWeaponStorage : IStatic, ISender, ISubscriber 
	{
		IWeaponData GetSettings(string name);
	}
	
	public interface IWeaponSwitcher : ISubscriber
	{
		bool IsMine { get; }

		IWeaponBehaviour CurrentWeapon { get; }

		/// <summary>
		/// Takes a GameObject rather than an IWeaponBehaviour and returns a bool; force is a second
		/// flag the caller sets per call.
		/// </summary>
		bool GetWeapon(GameObject weapon, bool force);
	}
	
	public interface IWeaponSync : ISubscriber
	{
		void Attack();

		void SetWeaponId(int id);
	}
	
	public interface IWeaponsLoader : IStatic, ISender, ISubscriber
	{
		void PrepareModelToSpawn(GameObject model);

		GameObject GetWeaponByName(string name);
	}
}
