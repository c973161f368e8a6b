/*
 * Declares the enumerations the rest of the code uses as shared vocabulary: UI pages, broadcast
 * messages, network event codes, shop item kinds and states, option types and reference
 * categories. Some enums pin explicit numbers, including -1 sentinels and blocks starting at
 * hundreds, while others number members implicitly from zero in declaration order. Several are
 * signatures in the interfaces file: Message is the payload of ISender.Event and
 * ISubscriber.Reaction, NetEvent is passed to INetEventsDispatcher, Page is IUI.CurrentPage and
 * ReferenceType keys IPayer and IReferencesContainer lookups.
 */
using System;
using UnityEngine;
using CyreLor;

namespace CyreLor
{
	/// <summary>
	/// Selects which IIKElement entries IModel.GetIKByType returns.
	/// </summary>
	public enum IKType
	{
		None,
		FirstPerson,
		ThirdPerson,
	}
	
	/// <summary>
	/// Reported by IPickUpSettings.Type for each pickup.
	/// </summary>
	public enum ImpactType
	{
		None,
		Permanent,
		Periodic,
		Timer,
		Resource,
	}
	
	/// <summary>
	/// Values are explicit, so reordering members does not change the number any member stands for.
	/// </summary>
	public enum InteractDamageType
	{
		None = 0,
		Explosion = 1,
		StaticCollision = 2,
		DynamicCollision = 3,
	}
	
	public enum ItemGroup
	{
		None = 0,
		Weapons = 1,
		Items = 2,
		Consumables = 3
	}
	
	public enum ItemOperationType
	{
		Buy,
		Sell,
		Set,
		Unlock
	}
	
	/// <summary>
	/// Shared by IShopEntity.State and IResearchEntity.State, so both kinds of entity report the
	/// same four states.
	/// </summary>
	public enum ItemShopState
	{ 
		Locked,
		Priced,
		Selected,
		Available 
	}
	
	/// <summary>
	/// None is declared last but equals -1, so default(ItemShopType) and any zero-initialised field
	/// read as ItemEmpty (0), not None.
	/// </summary>
	public enum ItemShopType
	{
		ItemEmpty = 0,
		ItemPrimary = 1,
		ItemSecondary = 2,
		ItemConsumable = 3,
		ItemHelmet = 4,
		ItemVest = 5,
		ItemTurret = 6,
		ItemGrenade = 7,
		ItemBags = 8,
		ItemJacket = 9,
		ItemGloves = 10,
		ItemGlasses = 11,
		ItemHead = 12,
		ItemNeck = 13,
		ItemPants = 14,
		ItemBoots = 15,
		Perk = 16,
		None = -1,
	}
	
	/// <summary>
	/// None is -1, so Start is 0, Air 1 and Land 2; a JumpState field that is never assigned
	/// therefore reads as Start, not None.
	/// </summary>
	public enum JumpState
	{
		None = -1,
		Start,
		Air,
		Land,
	}
	
	public enum LocalizationType
	{
	}
	
	public enum MapTheme
	{
		Common,
		Military,
		Building,
		Apocalyptic,
		Any,
	}
	
    /// <summary>
    /// Filters maps in IMapEntity.MapType and ISceneManager.GetMapsByType; None is the zero
    /// default.
    /// </summary>
    public enum MapType
	{
        None,
		Loading,
		Hangar,
		Tutorial,
		Battle
	}
	
	/// <summary>
	/// Members are numbered implicitly from None = 0 in declaration order, so inserting a member
	/// shifts every later value; adding one before Aiming moves Aiming from 2 to 3, and any stored
	/// or transmitted number would then name a different message.
	/// </summary>
	public enum Message
	{
		None,
		AddToStackNew,
		Aiming,
		AnimationRequest,
		AnimationResponse,
		Annoncement,
		ApplyExitWindow,
		ApplyExitWindowData,
		ApplyWindowApply,
		ApplyWindowCancel,
		AutoShotTimer,
		Axis,
		BattleAchieveRequest,
		BattleInformation,
		BattleMenuToBase,
		BattleMenuToExit,
		BattleMessage,
		BattleMessageRequest,
		BattleTime,
		Button,
		ButtonPressed,
		CancelPage,
		Cheat,
		Choose,
		Connected,
		Crouch,
		Debug,
		DeselectSlot,
		Destroy,
		DestroyObjectReceive,
		DestroyObjectRequest,
		DestroyStatic,
		Disconnect,
		Disconnected,
		DragEvent,
		Earnings,
		EffectRequest,
		EndPause,
		EntitiesInited,
		EntitySell,
		EntityUpdated,
		Exchange,
		Exit,
		ExitMenu,
		ExitMenuReturn,
		FracturedReceive,
		FracturedRequest,
		FragUp,
		GamePhase,
		GetTip,
		GrenadesUse,
		HeroChase,
		HidePanels,
		HighlighlerCreated,
		HighlightItem,
		Highlighted,
		Hit,
		ImpactApplied,
		InAppInitialized,
		InitOptions,
		InitSlots,
		ItemChange,
		ItemClick,
		ItemDoubleClick,
		ItemDropped,
		ItemShopBuy,
		ItemShopClick,
		ItemShopOperation,
		ItemShopOperationAply,
		ItemShopOperationCancel,
		ItemShopSelect,
		ItemsInited,
		JoinRoom,
		Kills,
		LandingBox,
		LevelLoaded,
		LevelLoading,
		LoadLevelRequest,
		LoadingProgress,
		LocalClick,
		LockCursor,
		MainMenuToExit,
		MergeUnit,
		ModelInstantiated,
		Movement,
		NetMessageReceive,
		NextSkin,
		NextUnit,
		OpenBox,
		OptionApply,
		OptionCancel,
		OptionChanged,
		OptionOk,
		OptionRefresh,
		OptionSave,
		OptionSet,
		OthersClick,
		ParameterChanged,
		PickedUp,
		PlayerCountChanged,
		PrivatePolicyAgreed,
		ProfileLoaded,
		PutUnitToWay,
		RankUp,
		Rate,
		Recoil,
		RefreshDebug,
		RefreshShopItemStats,
		RequestPage,
		Respawn,
		Result,
		ReturnUnit,
		SelectItem,
		SendTip,
		ServerClick,
		SetCurrentInteract,
		SetPage,
		SetStackElements,
		SetTeam,
		SetTeamScore,
		SetWeapon,
		SettingsGroupClick,
		SettingsInit,
		SettingsSave,
		ShellRequest,
		Shot,
		ShowDropedItem,
		ShowWarning,
		ShowWindowRequest,
		SignIn,
		SkinSet,
		SoundRequest,
		Spawn,
		SpeedChanged,
		StackChange,
		StackWeaponTaken,
		StartLogIn,
		StatisticUpdate,
		SwitchCamera,
		Targetting,
		Timer,
		ToBattle,
		ToEquipment,
		ToGameMode,
		ToHangar,
		ToMatchMaker,
		ToSettings,
		ToShop,
		TranslateAll,
		TurretUse,
		UnitInstantiated,
		UpdateAmmo,
		Use,
		UsedReactor,
		UserInput,
		ViewInteractiveUse,
		Warning,
		WeaponChase,
		WeaponDropped,
		WeaponPrepared,
		WeaponUsed,
		WindowClosed,
		WindowOpened,
		Zoom,
		ZoomPercent,
	}
	
	public enum MessageMode
	{
		Simple,
		Queued,
	}
	
	public enum MessageType
	{
		Request,
		Answer,
		Simple,
	}
	
	public enum Method
	{
		None = 0,
		Awake = 1,
		Start = 2
	}
	
	/// <summary>
	/// Passed to IModel.SetParent to choose the attachment point; ThirdPerson is 0 and so the
	/// default.
	/// </summary>
	public enum ModelPointType
	{
		ThirdPerson = 0,
		FirstPerson = 1,
		Shop = 2
	}
	
	public enum ModelTarget
	{
        None,
		Base,
		Control
	}
	
	public enum ModelType
	{
        None,
		Unit,
		Weapon,
		Item
	}
	
	/// <summary>
	/// Key for IModulesController.GetModule; None = 0 is what an unassigned slot reads as.
	/// </summary>
	public enum ModuleSlot
	{
		None = 0,
		Cage = 1, 
		Muzzle = 2,
		Butt = 3,
		Zevier = 4,
		Bolt = 5
	}
	
	/// <summary>
	/// Backed by byte, so every code must stay within 0 to 255; these values go to
	/// INetEventsDispatcher.RaiseEvent and RaiseEventAll.
	/// </summary>
	public enum NetEvent : byte
	{
		None = 0,
		DestroyObject = 1,
		Damage = 2,
		FracturedExplosion = 3,
		GamePhase = 4,
		PlayerLoaded = 5,
		PlayersLoaded = 6,
		PlayerDead = 7,
		EndBattle = 8,
		PlayerInstatiated = 9,
		StartBattle = 10,
		PrepareToStartBattle = 11,
		Effect = 12,
		Respawn = 13,
		PlayerExit = 14,
		Timer = 15,
	}
	
	public enum ObstructionSolver
	{
		Wait,
		AdjustPlacement,
	}
	
	/// <summary>
	/// Numbering starts at 1, so default(OfflineEarningGettingType), which is 0, matches no named
	/// member.
	/// </summary>
	public enum OfflineEarningGettingType
	{
		Usual = 1,
		Ads = 2,
		Gems = 3
	}
	
	/// <summary>
	/// Passing one of these picks the Create&lt;T&gt; overload of IItemsFactory that takes
	/// OptionElement instead of UIItemType.
	/// </summary>
	public enum OptionElement
	{
		Dropdown,
		Slider,
		Toggle,
		Textbox,
		TextField
	}
	
	/// <summary>
	/// None is -1, so an unassigned OptionType reads as Language (0).
	/// </summary>
	public enum OptionType
	{
		None = -1,
		Language = 0,
		Subtitles = 1,
		SpeechSound = 2,
		MusicSound = 3,
		CommonSound = 4,
		BattleSound = 5,
		Resolution = 6,
		Quality = 7,
		Gamma = 8,
		Contrast = 9,
		Brightness = 10,
		About = 11,
		FullScreen = 12,
		InterfaceSound = 13,
		MouseSensitivity = 14,
	}
	
	/// <summary>
	/// Empty is -1, so an unassigned group reads as Game (0).
	/// </summary>
	public enum OptionsGroupType
	{
		Empty = -1,
		Game = 0,
		Sound = 1,
		Video = 2,
		About = 3,
		Controls = 4,
	}
	
	/// <summary>
	/// Numbers are explicit and grouped by hundreds (1–19, 101–132, 201, 301–306, 401), with 3 left
	/// unused and All at 1000; IUI.CurrentPage reports one of these.
	/// </summary>
	public enum Page
	{
		None = 0,
		Login = 1,
		Base = 2,
		GameMode = 4,
		Loading = 5,
		Battle = 6,
		Result = 7,
		Settings = 8,
		ExitMenu = 9,
		ApplyExit = 10,
		Respawn = 11,
		Equipment = 12,
		CloakRoom = 13,
		PreLoading = 14,
		Inventory = 15,
		GlobalMap = 16,
		PrivatePolicy = 17,
		ServerData = 18,
		BattleInfo = 19,
		
		Main = 101,
		Shop = 102,
		Achievements = 103,
		Career = 104,
		RandomBonus = 105,
		GemShop = 106,
		CurrencyExchange = 107,
		NewResearch = 108,
		Roulette = 109,
		Congratulation = 110,
		Tournament = 111,
		LevelUp = 112,
		Boost = 113,
		Upgrade = 114,
		LoadingScreen = 115,
		SpeedBoost = 116,
		OfflineEarning = 117,
		BonusInfo = 118,
		UnitFreeUpgrade = 119,
		UnitFreeUpgradeWow = 120,
		TycoonBooster = 121,
		BoostShop = 122,
		Quests = 123,
		RateUs = 124,
		VIP = 125,
		GetADSFree = 126,
		EditUserName = 127,
		CongratulatePrice = 128,
		CongratulationBoost = 129,
		CongratulationFeature = 130,
		CongratulationReward = 131,
		CongratulationRoulette = 132,
		
		WeaponsShop = 201,
		
		Workers = 301,
		PR = 302,
		Orders = 303,
		Store = 304,
		Suppliers = 305,
		Order = 306,
		
		TimeInformer = 401,
		
		All = 1000,
	}
	
	public enum PatrolMode
	{
		PingPong,
		Cycle,
		OneWay,
		Random,
	}
	
	public enum PhotonEventHelper : byte
	{
	}
	
	public enum PlatformType
	{
		None,
		Standalone,
		WebGL,
		Mobile,
	}
	
	public enum QuestSection
	{
		DailyQuests,
		Achievements
	}
	
	public enum QuestState
	{ 
		Started,
		Completed,
		Collected
	}
	
	public enum RandomBonusType
	{
		Earning,
		GoldBox,
	}
	
	/// <summary>
	/// Only the block heads are explicit: Resources is 1 and Rewards 19, Units is 101 and the
	/// following members run up to BonusGrades at 114, then Weapons is 201 and Cubes 301. Appending
	/// to the first block keeps earlier numbers but reaches 101 after 100 members.
	/// </summary>
	public enum ReferenceType
	{
		None,
		
		Resources,
		Department,
		Workplace,
		Room,
		Prices,
		Requirement,
		Strings,
		Scenes,
		Settings,
		Tops,
		Members,
		Purchases,
		TutorialSteps,
		Tutorials,
		Features,
		Bools,
		Floats,
		Longs,
		Rewards,
		
		Units = 101,
		Slots,
		Ranks,
		LevelSettings,
		PermatentBonuses,
		TimeBonuses,
		RandomBonuses,
		Actions,
		TimeWarps,
		Roulettes,
		Spawns,
		Quests,
		QuestsGrades,
		BonusGrades,
		
		Weapons = 201,
		
		Cubes = 301,
	}
	
	/// <summary>
	/// AdvancedValuta, Gems and MainValuta take 1, 2 and 3 after the explicit None = 0.
	/// </summary>
	public enum ResourceType
	{
        None = 0,
		AdvancedValuta,
		Gems,
		MainValuta,
	}
	
	public enum ResultContext
	{
		None = 0,
		CalculatedResult = 1,
		PlayerDead = 2,
		TabPressed = 3
	}
	
	/// <summary>
	/// Aqua to Brown are 0–3, Darkblue is 5 and Green 7, and the rest count on from 8 to Yellow at
	/// 21, so 4 and 6 have no named member.
	/// </summary>
	public enum RichColor
	{
		Aqua,Black,Blue, Brown, Darkblue = 5, Green = 7, Grey, Lightblue, Lime, Magenta, Maroon, 
		Navy, Olive, Orange, Purple, Red, Silver, Teal, White, Yellow
	}
	
	public enum Rules
	{
		None,
		BattleRoyale,
		Deathmatch,
		TeamDeathmatch
	}
}
