// The game's two Unity scenes, built in code: the boot scene and "MenuScreen", with the objects,
// components, inspector values and references the scripts read, inactive prefab templates, and the
// animation-clip events that the animator triggers start.
using System;
using System.Collections;
using System.Collections.Generic;
using System.Linq;
using System.Reflection;
using UnityEngine;
using UnityEngine.Audio;
using UnityEngine.Events;
using UnityEngine.EventSystems;
using UnityEngine.Purchasing;
using UnityEngine.UI;
using UnityStandardAssets.ImageEffects;
using Object = UnityEngine.Object;

/// <summary>
/// Builds each scene by creating GameObjects and components directly in code. Every component added
/// through Add is recorded in made, so Build can give the game scripts their serializer defaults
/// once wiring is done. The player and HostEvents of the last MenuScreen build are kept so
/// OnTrigger can time clip events.
/// </summary>
public static class Scenes
{
	// Clip lengths (seconds) of the clips whose events the scripts wait for.
	internal const float IntroClip = 1f;
	/// <summary>
	/// Delays used by OnTrigger: DeathClip before onDeathAnimationFinish on an unanswered death,
	/// DeathExitClip after the exit trigger, and ReviveClip before revivePlayer.
	/// </summary>
	const float DeathClip = 1f, DeathExitClip = 0.5f, ReviveClip = 1f;

	/// <summary>
	/// Holds every component added through Add during the build in progress; Build clears it first,
	/// so it never mixes scenes.
	/// </summary>
	static readonly List<Component> made = new List<Component>();
	/// <summary>
	/// Set by Menu and read only by OnTrigger; it keeps pointing at the last MenuScreen build's
	/// Player.
	/// </summary>
	static Player player;
	/// <summary>
	/// The HostEvents of the last MenuScreen build, whose coroutines OnTrigger uses for its delayed
	/// events.
	/// </summary>
	static HostEvents events;
	/// <summary>
	/// Counts death-clip starts, so a delayed callback from an earlier death can tell that a newer
	/// death has begun and stay silent.
	/// </summary>
	static int deathSerial;
	/// <summary>
	/// Set when the death panel gets exit or exitRevive, which stops the pending start callback
	/// from also finishing the death.
	/// </summary>
	static bool deathAnswered;

	/// <summary>True once the menu intro clip has ended and called ActivateMenuButtons.Activate.</summary>
	public static bool IntroDone { get; internal set; }

	/// <summary>Engine.SceneBuilder: builds the named scene (called inside a scene build).</summary>
	public static void Build(string scene)
	{
		// Clearing first keeps components from an earlier build out of the default pass below.
		made.Clear();
		// Names are compared exactly; an unknown name logs an error and builds nothing, so the
		// loop below has nothing to fill.
		if (scene == "Boot") Boot();
		else if (scene == "MenuScreen") Menu();
		else Debug.LogError("host: no scene named " + scene);
		// The default pass runs after all wiring, and FillDefaults only fills null fields, so
		// references set above survive. Only MonoBehaviours in the global namespace get it, so
		// engine components such as Camera or Button are left alone.
		foreach (var c in made)
			if (c is MonoBehaviour && c.GetType().Namespace == null) FillDefaults(c, 0);
	}

	// ---- boot scene: StartUpManager and the singletons that live on (DontDestroyOnLoad) ----

	static void Boot()
	{
		// Each boot singleton gets its own root GameObject named after its type, created in this
		// order.
		Add<RemoteSettingsManager>(Go("RemoteSettingsManager"));
		Add<StartUpManager>(Go("StartUpManager"));
		Add<LocalizationManager>(Go("LocalizationManager"));
		Add<SocialManager>(Go("SocialManager"));
		Add<PushNotificationManager>(Go("PushNotificationManager"));
		// Each entry unlocks when its statistic is at least the quantity; for example the veteran
		// entry needs timesWon to reach 100.
		Add<AchievementManager>(Go("AchievementManager")).achievements = new[] {
			Ach(GPGSIds.achievement_off_to_a_good_start, "timesWon", 1),
			Ach(GPGSIds.achievement_veteran, "timesWon", 100),
			Ach(GPGSIds.achievement_master, "maxUnlockedLevel", 30),
			Ach(GPGSIds.achievement_overachiever, "numberOfColectableCollected", 90),
			Ach(GPGSIds.achievement_burglar, "doorsOpened", 25),
			Ach(GPGSIds.achievement_bouncer, "maxBouncersHitInOneLevel", 10),
			Ach(GPGSIds.achievement_dont_rush, "anchorsHit", 100),
			Ach(GPGSIds.achievement_stubborn_one, "timesDied", 100),
			Ach(GPGSIds.achievement_stay_a_little_longer, "reviveUsed", 1),
			Ach(GPGSIds.achievement_immortal, "immortalitiesUsed", 1),
			Ach(GPGSIds.achievement_back_from_the_future, "infiniteTimeUsed", 1),
			Ach(GPGSIds.achievement_divine_power, "numberOfLevelsCheated", 10),
			Ach(GPGSIds.achievement_uncle_scrooge, "maxNumberOfCredits", 10000),
		};
	}

	/// <summary>
	/// Wraps one condition into an Achievement: the named statistic compared with GREATEREQUAL
	/// against quantity.
	/// </summary>
	static Achievement Ach(string id, string statistic, int quantity) => new Achievement {
		achievementID = id,
		conditions = new List<Condition> { new Condition { statistic = statistic, function = Function.GREATEREQUAL, quantity = quantity } }
	};

	// ---- MenuScreen: menu, play, pause and editor UI, the grid, the player and the managers ----

	static void Menu()
	{
		// Reset so that a rebuilt menu reports its intro as pending until HostEvents' delayed call
		// sets it again.
		IntroDone = false;
		Add<InputManager>(Go("InputManager"));
		var rig = Go("CameraRig");
		// The camera is a child of this rig, so moving the rig moves the view.
		rig.transform.position = new Vector3(5f, 8.5f, -10f);
		var camGo = Go("Main Camera", rig.transform);
		camGo.tag = "MainCamera";
		var cam = Add<Camera>(camGo);
		float aspect = (float)Screen.width / Screen.height;
		// Screen size is read once, at build time. Example: 1080x1920 gives aspect 0.5625, 1920 /
		// 0.5625 / 200 = 17.07, and no +2 because 0.5625 is not above 0.6; a 3:4 screen gives 12.8
		// + 2 = 14.8.
		cam.orthographicSize = 1920f / aspect / 200f + (aspect > 0.6f ? 2f : 0f);   // as CameraManager.SetScale
		Add<Blur>(camGo);
		Add<CustomImageEffect>(camGo).EffectMaterial = new Material { name = "ImageEffect" };
		Add<ColorSelectorCameraBackground>(camGo).key = "white";
		Add<EventSystem>(Go("EventSystem"));

		// Managers. Creation order is Awake and Start order: GameManager, LivesManager,
		// OptionManager and GridManager start first.
		var gm = Add<GameManager>(Go("GameManager"));
		var livesGo = Go("LivesManager");
		var lives = Add<LivesManager>(livesGo);
		// The Timer shares LivesManager's GameObject and is also assigned explicitly, so
		// LivesManager does not look it up.
		var livesTimer = Add<Timer>(livesGo);
		lives.livesTimer = livesTimer;
		// The scene held the remote defaults, so that a first run starts with lives.
		lives.timerLivesLimit = RemoteSettingsManager.Instance.livesRechargeTankCapacity;
		// Reads RemoteSettingsManager.Instance while building, so a RemoteSettingsManager, as Boot
		// creates, must already be available when MenuScreen is built.
		lives.firstRunPlayerLives = RemoteSettingsManager.Instance.firstLaunchLives;
		var options = Add<OptionManager>(Go("OptionManager"));
		var gridGo = Go("GridManager");
		var grid = Add<GridManager>(gridGo);
		// GridObject sits on GridManager's own GameObject and is handed over directly.
		grid.gridObject = Add<GridObject>(gridGo);
		grid.distanceForRevive = 30;
		var save = Add<SaveDataManager>(Go("SaveDataManager"));
		save.localCopyOfData = new SaveData();   // what Unity's serializer gave the field
		Add<GameStatisticsManager>(Go("GameStatisticsManager"));
		var shop = Add<ShopManager>(Go("ShopManager"));
		var ads = Add<AdsManager>(Go("AdsManager"));
		var abilities = Add<AbilityManager>(Go("AbilityManager"));
		var rewardGo = Go("RewardManager");
		var reward = Add<RewardManager>(rewardGo);
		var rewardTimer = Add<RewardTimerManager>(rewardGo);
		// One RewardTimerManager, on RewardManager's GameObject, is shared by AdsManager here and
		// by LocalNotificationManager below.
		ads.rewardTimerManager = rewardTimer;
		var store = Add<StoreItemsManager>(Go("StoreItemsManager"));
		var soundGo = Go("SoundManager");
		// The theme AudioSource lives beside SoundManager; HostEvents gets the same source and
		// plays it in Start.
		var theme = Add<AudioSource>(soundGo);
		var sound = Add<SoundManager>(soundGo);
		var tutorials = Add<TutorialManager>(Go("TutorialManager"));
		var tips = Add<TipsTricks>(Go("TipsTricks"));
		tips.tipCount = 10;
		var levels = Add<LevelManager>(Go("LevelManager"));
		var editables = Add<EditableLevelsManager>(Go("EditableLevelsManager"));
		Add<CameraManager>(Go("CameraManager"));
		Add<Utilities>(Go("Utilities"));
		// ColorManager loads its palette from this file name; the palette keys used below, such as
		// white, locked and lock3, are looked up in it.
		Add<ColorManager>(Go("ColorManager")).fileName = "PalleteBase.json";
		var notifications = Add<LocalNotificationManager>(Go("LocalNotificationManager"));
		notifications.rewardTimer = rewardTimer;
		var leaderboard = Add<LeaderboardManager>(Go("LeaderboardManager"));
		var social = Add<OpenSocial>(Go("OpenSocial"));
		var menu = Add<MenuStateManager>(Go("MenuStateManager"));
		var pause = Add<PauseStateManager>(Go("PauseStateManager"));
		var elm = Add<EditLevelStateManager>(Go("EditLevelStateManager"));
		var playerGo = Go("Player");
		playerGo.tag = "Player";
		// Also kept in the static field so OnTrigger can compare animators against this player's.
		player = Add<Player>(playerGo);
		var render = Go("PlayerRender");
		Add<MeshRenderer>(render).material = new Material { name = "Player" };
		// PlayerRender is a separate root object, not a child of Player; the player reaches it
		// only through renderItem.
		player.renderItem = render.transform;
		player.minDistanceVector = Vector2.one;
		// Until this is set, OnTrigger returns at once.
		events = Add<HostEvents>(Go("HostAnimationEvents"));
		events.theme = theme;

		// Percentage bubble: a world-space canvas that follows the player's far corner.
		var pm = Ui<PercentageManager>("PercentageBubble", null);
		// The bubble canvas is scaled to 0.02 so its UI units fit the world around the player.
		pm.transform.localScale = Vector3.one * 0.02f;
		pm.distanceFromCorner = new Vector2(0.2f, 0.2f);
		pm.pointer = (RectTransform)Img("Pointer", pm.transform).transform;
		pm.percentageText = Txt("Percentage", pm.transform);
		player.percentageManager = pm;

		// Grid prefabs and materials.
		var prefabs = Go("Prefabs");
		// Everything parented under Prefabs is an inactive template: its scripts do not wake while
		// the parent is inactive, and copies are made from it.
		prefabs.SetActive(false);
		Transform P = prefabs.transform;
		// Each grid piece is a plain object with a MeshRenderer whose material is named after the
		// piece.
		grid.cross = Piece("cross", P);
		grid.key = Piece("key", P);
		grid.collectable = Piece("collectable", P);
		grid.fastMaterial = new Material { name = "Fast" };
		grid.slowMaterial = new Material { name = "Slow" };
		grid.transparentMaterial = new Material { name = "Transparent" };
		grid.normalMaterial = new Material { name = "Normal" };
		grid.pickupMaterial = new Material { name = "Pickup" };
		grid.player = player;
		var drag = Go("DragSelection");
		Add<MeshRenderer>(drag).material = new Material { name = "DragShadow" };
		elm.dragSelectionTransform = drag.transform;

		// Audio: the mixer with its groups and snapshots, sound effects and grid samples.
		var mixer = new AudioMixer("Master", "Master/Music", "Master/Sfx");
		// The mixer is built with a Master group and Music and Sfx under it; OptionManager gets
		// the same mixer the snapshots below use.
		options.audioMixer = mixer;
		theme.clip = new AudioClip("MainTheme");
		theme.loop = true;
		// Every name serves as the entry's name, lookup key and clip name; all clips are 0.5 s
		// long and play at volume 1.
		sound.sfxDatas = new[] { "321", "321_via", "start", "new_level_number_panel", "new_level_transition", "anchor", "bouncer",
			"key", "openDoor", "asterisk", "death", "winning", "level_complete", "asterisk_win_panel", "asterisk_missed_win_panel", "buttonTap" }
			.Select(k => new SfxData { name = k, key = k, clip = new AudioClip(k, 0.5f), volume = 1f }).ToList();
		// Six sample classes of three clips each, named like sample2_3 for class 2, clip 3.
		sound.soundSampleClasses = Enumerable.Range(1, 6).Select(i => new SoundSampleClass {
			name = "class " + i, audioClips = Enumerable.Range(1, 3).Select(j => new AudioClip("sample" + i + "_" + j, 0.4f)).ToList() }).ToList();
		// The flat list holds all 18 clips in class order: class 1's three first, then class 2's,
		// and so on.
		sound.soundSampleList = new SoundSampleList { audioClips = sound.soundSampleClasses.SelectMany(c => c.audioClips).ToList() };
		sound.audioBombVolume = 0.5f;
		sound.minOverlapTime = 0.05f;
		sound.maxOverlapTime = 0.25f;
		sound.sfxVolume = 1f;
		sound.normalSnapShot = new AudioMixerSnapshot(mixer, "Normal");
		sound.slowSnapShot = new AudioMixerSnapshot(mixer, "Slow");
		sound.fastSnapShot = new AudioMixerSnapshot(mixer, "Fast");
		// The chained assignment gives all three snapshots the same 0.5 s transition time.
		sound.normalSnapshotTimeToReach = sound.slowSnapshotTimeToReach = sound.fastSnapshotTimeToReach = 0.5f;

		// Daily reward wheel entries: one per ItemTypes, in its order.
		reward.rewardProbabilities = new List<Reward> {
			Rew(ItemTypes.CREDIT, true, 75, 100, 300), Rew(ItemTypes.LIFE, false, 10, 1, 5), Rew(ItemTypes.REVIVE, false, 18, 1, 3),
			Rew(ItemTypes.TIME, false, 5, 1, 2), Rew(ItemTypes.IMMORTALITY, false, 2, 1, 1) };

		// Shop items and their buttons.
		store.storeItemDataList = new List<StoreItemData> {
			Item(ItemTypes.CREDIT, "asteriskShopTitle", "asteriskShopDescription", "lock3"),
			Item(ItemTypes.LIFE, "lifeTitle", "lifeDescription", "lock0", Ad("lifeAd"), Credit(Tier.TIER_1), Credit(Tier.TIER_2)),
			Item(ItemTypes.REVIVE, "resurrectionTitle", "resurrectionDescription", "lock2", Ad("buyrevivead"), Credit(Tier.TIER_1)),
			Item(ItemTypes.TIME, "infiniteTimeTitle", "infiniteTimeDescription", "lock1", Credit(Tier.TIER_1), Credit(Tier.TIER_2)),
			Item(ItemTypes.IMMORTALITY, "immortalityTitle", "immortalityDescription", "lock3", Credit(Tier.TIER_1), Credit(Tier.TIER_2)) };
		// The StoreItem template sits under the inactive Prefabs, with its image, texts and button
		// parent as children.
		var item = Ui<StoreItem>("StoreItem", P);
		item.itemImage = Img("ItemImage", item.transform);
		item.itemTitleText = Txt("ItemTitle", item.transform);
		item.itemText = Txt("ItemText", item.transform);
		item.itemOwnedQuantityText = Txt("ItemOwned", item.transform);
		item.buttonsParent = Ui<RectTransform>("Buttons", item.transform);
		store.storeItemPrefab = item.transform;
		// Both button templates start as tier 1 buttons for lives; the fields travel with every
		// copy made from them.
		store.storeAdButtonPrefab = ShopButton("AdButton", P, StoreButtonTypes.ADBUTTON, Tier.TIER_1, ItemTypes.LIFE).transform;
		store.storeCreditButtonPrefab = ShopButton("CreditButton", P, StoreButtonTypes.CREDITBUTTON, Tier.TIER_1, ItemTypes.LIFE).transform;

		// Local notifications: name equals type, as OnValidate sets it in the editor.
		notifications.localNotifications = new List<LocalNotification> {
			new LocalNotification { name = "LIVES_RECHARGE", type = LocalNotificationTypes.LIVES_RECHARGE, toBeClearedOnFocus = true,
				optionalLinkedTimer = livesTimer, ID = 1, titleKey = "notifLivesTitle", bodyKey = "notifLivesBody" },
			new LocalNotification { name = "DAILY_REWARD", type = LocalNotificationTypes.DAILY_REWARD, ID = 2,
				titleKey = "notifRewardTitle", bodyKey = "notifRewardBody" } };

		// ---- UI: the canvas ----
		var canvas = Ui<CanvasScaler>("Canvas", null);
		((RectTransform)canvas.transform).sizeDelta = new Vector2(1080, 1920);
		Transform C = canvas.transform;
		// The background: a three-colour gradient shader painted from the palette.
		var gradient = Add<ColorSelectorSpecial>(Img("Background", C).gameObject);
		gradient.colorA = "white";
		gradient.colorB = "locked";
		gradient.colorC = "unlocked";
		gm.mainCanvas = canvas;
		// The tap effect is a template under Prefabs; OnButtonTapAction on the canvas holds it,
		// and AnimationAutoDestroy removes a copy after its 0.5 s state.
		var tap = Go("TapEffect", P, true);
		Add<Animator>(tap).stateLength = 0.5f;
		Add<AnimationAutoDestroy>(tap);
		Add<OnButtonTapAction>(canvas.gameObject).animationObject = tap;
		var baseEvents = Add<BaseEvents>(Go("BaseEvents"));
		// The game fade starts fully clear at alpha 0 and takes the palette's black while keeping
		// its own alpha.
		baseEvents.gameFadeImage = Fade("GameFade", C, 0f);
		var fadeColor = Add<ColorSelectorImage>(baseEvents.gameFadeImage.gameObject);
		fadeColor.key = "black";
		fadeColor.maintainAlpha = true;
		var calibrateGo = Go("Calibrate", C, true);
		// The Animator is added before Calibrate so it already exists when Calibrate wakes.
		Add<Animator>(calibrateGo);
		var calibrate = Add<Calibrate>(calibrateGo);
		calibrate.calibrationTime = 1f;
		calibrate.calibrateImage = Fade("CalibrateImage", calibrateGo.transform, 0f);
		calibrate.fadeImage = Fade("CalibrateFade", calibrateGo.transform, 0f);

		// Main menu.
		var mp = Pnl("MenuPanel", C, false);
		menu.panel = mp;
		// The menu fade sits directly on the canvas at 0.75 alpha, not inside the menu panel.
		menu.fade = Fade("MenuFade", C, 0.75f);
		menu.fadeIn = Anim("FadeIn", C);
		menu.logo = Anim("Logo", mp.transform);
		menu.lockedEdit = Img("LockedEdit", mp.transform).transform;
		menu.unlockedEdit = Img("UnlockedEdit", mp.transform).transform;
		menu.levelPanel = Pnl("LevelsPanel", C);
		menu.optionPanel = Pnl("OptionPanel", C);
		menu.creditPanel = Pnl("CreditPanel", C);
		menu.deletePanel = Pnl("DeletePanel", C);
		menu.shopPanel = Pnl("ShopPanel", C);
		var rewardPanel = Pnl("RewardPanel", C);
		var editSlotsPanel = Pnl("EditLevelsPanel", C);
		gm.privacyPolicyPanel = Pnl("PrivacyPolicyPanel", C);
		lives.outOfLivesPanel = Pnl("OutOfLivesPanel", C);
		Transform M = mp.transform;
		// These six buttons are what ActivateMenuButtons switches on; each navigation lambda hides
		// the menu panel before showing the target, and each back button reverses that.
		Add<ActivateMenuButtons>(mp.gameObject).buttons = new[] {
			Btn("PlayButton", M, gm.Play),
			Btn("LevelsButton", M, () => { mp.HidePanel(); menu.levelPanel.ShowPanel(); }),
			Btn("EditButton", M, () => { mp.HidePanel(); gm.Edit(); editSlotsPanel.ShowPanel(); }),
			Btn("OptionsButton", M, () => { mp.HidePanel(); menu.optionPanel.ShowPanel(); }),
			Btn("ShopButton", M, () => { mp.HidePanel(); menu.shopPanel.ShowPanel(); }),
			Btn("RewardButton", M, rewardPanel.ShowPanel) };
		// All menu buttons start non-interactable; HostEvents calls Activate after IntroClip
		// seconds to enable them.
		foreach (var b in mp.GetComponent<ActivateMenuButtons>().buttons) b.interactable = false;
		lives.rechargeNowButton = Btn("RechargeNowButton", M, () => ads.ShowAd("reloadLivesad"));
		lives.reloadAdQuantityText = Txt("ReloadAdQuantity", M);
		// The second slot stays null here and is filled below with the shop's lives text; the
		// credits array works the same way.
		lives.livesText = new[] { Txt("MenuLives", M), null };
		shop.creditsText = new[] { Txt("MenuCredits", M), null };
		Add<ColorSelectorText>(shop.creditsText[0].gameObject).key = "lock3";
		// AchievementManager lives in the boot scene, so its Instance is looked up when clicked
		// rather than bound now.
		Btn("AchievementsButton", M, () => AchievementManager.Instance.ShowAchievementsUI());
		Btn("LeaderboardButton", M, leaderboard.ShowLeaderBoard);

		Transform PP = gm.privacyPolicyPanel.transform;
		// Accepting is recorded before the panel hides.
		Btn("AcceptPrivacyPolicyButton", PP, () => { gm.AcceptPrivacyPolicy(); gm.privacyPolicyPanel.HidePanel(); });
		Btn("PrivacyPolicyLink", PP, social.OpenPrivacyPolicy);

		// Level select.
		Transform L = menu.levelPanel.transform;
		// Level buttons are placed in this Content rect; the header, button row and level button
		// are templates under Prefabs.
		levels.scrollViewContainer = Ui<RectTransform>("Content", L);
		levels.currentLevelImage = Img("CurrentLevelImage", L).transform;
		levels.maxUnlockedLevelImage = Img("MaxUnlockedLevelImage", L).transform;
		levels.levelsRangeHeaderPrefab = Txt("LevelsHeader", P).transform;
		levels.levelButtonsContainerPrefab = Ui<RectTransform>("LevelButtons", P);
		var lb = Btn("LevelButton", P, null).gameObject;
		var levelButton = Add<NormalLevelButton>(lb);
		levelButton.collectableLevelGUI = Ui<CollectableLevelGUI>("Stars", lb.transform);
		// The three star images become the first children of Stars, in order Star0 to Star2.
		for (int i = 0; i < 3; i++) Img("Star" + i, levelButton.collectableLevelGUI.transform);
		Img("Frame", lb.transform);
		levelButton.levelNumberText = Txt("Number", lb.transform);
		levels.levelButtonPrefab = lb.transform;
		Btn("LevelsBackButton", L, () => { menu.levelPanel.HidePanel(); mp.ShowPanel(); });

		// Options, credits and delete-data panels.
		Transform O = menu.optionPanel.transform;
		options.musicOn = new Sprite { name = "musicOn" };
		options.musicOff = new Sprite { name = "musicOff" };
		options.sfxOn = new Sprite { name = "sfxOn" };
		options.sfxOff = new Sprite { name = "sfxOff" };
		options.joystickControlSprite = new Sprite { name = "joystick" };
		options.accelerometerControlSprite = new Sprite { name = "accelerometer" };
		Btn("Music", O, options.ToggleMusic);
		Btn("Sfx", O, options.ToggleSfx);
		Btn("JoystickControl", O, options.ToggleJoystickControl);
		// The slider tops out at 5; each change calls SetSensibility, and the value is saved when
		// the panel hides.
		options.slider = Ui<Slider>("SensibilitySlider", O);
		options.slider.maxValue = 5f;
		options.slider.onValueChanged.AddListener(options.SetSensibility);
		options.versionText = Txt("Version", O);
		Btn("CreditsButton", O, () => { menu.optionPanel.HidePanel(); menu.creditPanel.ShowPanel(); });
		Btn("DeleteDataButton", O, () => { menu.optionPanel.HidePanel(); menu.deletePanel.ShowPanel(); });
		// Raise adds an AnimationTriggerEvent to the options panel, or reuses one, and fires
		// reloadColors on click.
		Btn("ReverseColorsButton", O, Raise(O, "reloadColors"));
		Btn("OptionsBackButton", O, () => { menu.optionPanel.HidePanel(); mp.ShowPanel(); });
		// The options panel's onHide: leaving it (back button or key) saves the options, the slider's sensitivity too.
		menu.optionPanel.hideActionOn = true;
		menu.optionPanel.onHide = new UnityEvent();
		menu.optionPanel.onHide.AddListener(options.SaveOptions);
		Transform CR = menu.creditPanel.transform;
		Btn("TwitterButton", CR, social.OpenTwitter);
		Btn("FacebookButton", CR, social.OpenFacebook);
		Btn("InstagramButton", CR, social.OpenInstagram);
		Btn("WebsiteButton", CR, social.OpenWebsite);
		Btn("TermsOfUseButton", CR, social.OpenTermsOfUse);
		// Save data is reset before the options panel comes back, so it reads the reset state.
		Btn("ConfirmDeleteButton", menu.deletePanel.transform, () => { save.ResetSaveData(); menu.deletePanel.HidePanel(); menu.optionPanel.ShowPanel(); });

		// Shop.
		Transform S = menu.shopPanel.transform;
		Label("ShopTitle", S, "asteriskShopTitle");
		store.storeItemsParent = Ui<RectTransform>("StoreItems", S);
		store.purchaseConfirmationPanel = Pnl("PurchaseConfirmationPanel", S);
		// The confirm button gets no listener here.
		Btn("ConfirmPurchaseButton", store.purchaseConfirmationPanel.transform, null);
		Btn("CancelPurchaseButton", store.purchaseConfirmationPanel.transform, store.purchaseConfirmationPanel.HidePanel);
		shop.creditsText[1] = Txt("ShopCredits", S);
		lives.livesText[1] = Txt("ShopLives", S);
		// A real-money purchase: the store stand-in answers unpaid.
		Btn("BuyCreditsButton", S, () => shop.OnPurchaseFailed(new Product(), PurchaseFailureReason.PurchasingUnavailable));
		Btn("ShopBackButton", S, () => { menu.shopPanel.HidePanel(); mp.ShowPanel(); });

		// Out of lives.
		Transform OL = lives.outOfLivesPanel.transform;
		Label("OutOfLivesTitle", OL, "lifeTitle");
		// Each ad button passes its own placement name to AdsManager.ShowAd.
		Btn("LivesAdButton", OL, () => ads.ShowAd("livesrewardad"));
		Btn("OutOfLivesBackButton", OL, lives.outOfLivesPanel.HidePanel);

		// Daily reward wheel.
		Transform R = rewardPanel.transform;
		rewardTimer.spinButton = Btn("SpinButton", R, reward.SpinRewardWheel);
		// The chained assignment hands the same Button to both RewardTimerManager and
		// RewardManager.
		rewardTimer.secondRewardButton = reward.secondRewardButton = Btn("SecondRewardButton", R, () => ads.ShowAd("rouletterewardad"));
		reward.secondRewardButton.gameObject.SetActive(false);   // the first spin shows it
		rewardTimer.timerText = Txt("RewardTimerText", R);
		Btn("RewardBackButton", R, rewardPanel.HidePanel);
		reward.rewardQuantityText = Txt("RewardQuantity", R);
		reward.rewardTypeText = Txt("RewardType", R);
		reward.rewardAnimator = Anim("RewardAnimator", R);
		// The reveal starts hidden; a spin shows it, and the redeem button on it hides it again.
		reward.rewardAnimator.gameObject.SetActive(false);
		// The prize shown by a spin is redeemed once: the button sits on the reveal, which it closes.
		Btn("RedeemButton", reward.rewardAnimator.transform, () => { reward.Redeem(); reward.rewardAnimator.gameObject.SetActive(false); });
		// Two explosion animators, indexed 0 and 1 in this order.
		reward.explosionAnimators = new[] { Anim("RewardExplosion0", R), Anim("RewardExplosion1", R) };

		// Play UI: the PlayStateManager object carries a Panel of its own (AbilityManager hides it).
		var psmGo = Go("PlayUI", C, true);
		Add<Panel>(psmGo);
		var psm = Add<PlayStateManager>(psmGo);
		Transform U = psmGo.transform;
		psm.player = player;
		psm.tips = tips;
		psm.panel = Pnl("HUDPanel", U);
		psm.dotsPanel = Pnl("DotsPanel", U);
		psm.fade = Fade("PlayFade", U, 0f);
		Transform H = psm.panel.transform;
		Btn("PauseButton", H, psm.MeldevexPause);
		var countDown = Ui<CountDown>("CountDown", H);
		// The countdown text sits on CountDown's own object, and one CountDown is shared by the
		// player and the editor.
		countDown.countDownText = Add<Text>(countDown.gameObject);
		player.countDown = elm.countDown = countDown;
		var hudStars = Ui<CollectableGUI>("HUDStars", H);
		for (int i = 0; i < 3; i++) Img("HUDStar" + i, hudStars.transform);
		psm.timePowerUpCanvasGroup = Ui<CanvasGroup>("TimePowerUp", H);
		// Both power-up groups start invisible at alpha 0. The buttons call SetAbility with 2 for
		// infinity, 1 for immortality and 3 for revive.
		psm.timePowerUpCanvasGroup.alpha = 0;
		Btn("InfinityButton", psm.timePowerUpCanvasGroup.transform, () => abilities.SetAbility(2));
		abilities.infinityAbilityCount = Txt("InfinityCount", psm.timePowerUpCanvasGroup.transform);
		psm.infinitePowerUpCanvasGroup = Ui<CanvasGroup>("ImmortalityPowerUp", H);
		psm.infinitePowerUpCanvasGroup.alpha = 0;
		Btn("ImmortalityButton", psm.infinitePowerUpCanvasGroup.transform, () => abilities.SetAbility(1));
		abilities.immortalityAbilityCount = Txt("ImmortalityCount", psm.infinitePowerUpCanvasGroup.transform);
		var abilityTip = Ui<AbilityToolTip>("AbilityToolTip", H);
		abilityTip.hiddenPosition = new Vector3(0, -300, 0);
		Btn("AbilityInfoButton", H, abilityTip.ToggleToolTip);
		var infoTip = Ui<ToolTip>("InfoToolTip", H);
		infoTip.panel = Ui<RectTransform>("InfoPanel", infoTip.transform);
		// The info panel starts inactive until Toggle is called.
		infoTip.panel.gameObject.SetActive(false);
		Btn("InfoButton", H, infoTip.Toggle);
		var calibrateHint = Txt("CalibrateHint", H);
		var hide = Add<HideOnEventTrigger>(calibrateHint.gameObject);
		// The hint hides when the calibrate event fires and hides its own transform.
		hide.eventTrigger = "calibrate";
		hide.transformToHide = calibrateHint.transform;
		// The HUD's onShow: the hint comes back after a while and goes at the next calibration.
		psm.panel.showActionOn = true;
		psm.panel.onShow = new UnityEvent();
		// Each time the HUD shows, the hint starts listening again and is shown again after 3 s.
		psm.panel.onShow.AddListener(() => { hide.StartListening(); hide.ShowTransformInTime(3f); });

		// Level title card (winPanel), win panel, ad panels, end screen and countdown.
		psm.winPanel = Pnl("LevelTitlePanel", U);
		psm.levelNumber = Txt("LevelNumber", psm.winPanel.transform);
		psm.levelNameText = Txt("LevelName", psm.winPanel.transform);
		tips.tipText = Txt("Tip", psm.winPanel.transform);
		psm.preWinPanel = Pnl("WinPanel", U);
		Transform W = psm.preWinPanel.transform;
		psm.preWinCanvasGroup = Add<CanvasGroup>(W.gameObject);
		// The win panel starts invisible at alpha 0 through its CanvasGroup.
		psm.preWinCanvasGroup.alpha = 0;
		psm.levelText = Txt("LevelText", W);
		psm.congratulationText = Txt("Congratulation", W);
		Stars("WinStars", W, false);
		Btn("ContinueButton", W, psm.StartAdCoroutine);
		Btn("ReplayButton", W, psm.Replay);
		psm.doubleAsteriskButton = Btn("DoubleCreditsButton", W, () => ads.ShowAd("doubleasteriskrewardad"));
		psm.firstAdPanel = Pnl("FirstAdPanel", U);
		psm.secondAdPanel = Pnl("SecondAdPanel", U);
		psm.adRewardText = Txt("AdRewardText", psm.secondAdPanel.transform);
		psm.adRewardAnimator = Anim("AdReward", psm.secondAdPanel.transform);
		psm.endPanel = Pnl("EndPanel", U);
		// The end panel starts invisible and lets no clicks through.
		var endGroup = Add<CanvasGroup>(psm.endPanel.gameObject);
		endGroup.alpha = 0;
		endGroup.interactable = endGroup.blocksRaycasts = false;
		psm.endLogo = Anim("EndLogo", psm.endPanel.transform);
		Btn("EndOfGameAcceptButton", psm.endPanel.transform, Raise(psm.endPanel, "endOfGameAccept"));
		psm.startCountDownButtons = Pnl("CountDownButtons", U);
		// The raise action is made once, before the button, so the lambda captures it. The event
		// fires before Quit.
		var cancel = Raise(psm.startCountDownButtons, "canceled321ToMenu");
		Btn("CancelCountDownButton", psm.startCountDownButtons.transform, () => { cancel(); gm.Quit(); });
		psm.startCountDownText = Txt("StartCountDownText", U);
		((RectTransform)psm.startCountDownText.transform).sizeDelta = new Vector2(300, 300);
		psm.crossExplosion = Anim("CrossExplosion", U);
		psm.crossExplosionTop = Anim("CrossExplosionTop", U);
		psm.crossExplosionEnd = Anim("CrossExplosionEnd", psm.endPanel.transform);
		psm.crossExplosionTopEnd = Anim("CrossExplosionTopEnd", psm.endPanel.transform);
		psm.crossBurst = Anim("CrossBurst", U);
		// TriggerAnimator sets Start, capitalised, on the burst; OnTrigger answers only lowercase
		// start on the death and revive animators.
		var triggerAnimator = Add<TriggerAnimator>(psm.crossBurst.gameObject);
		triggerAnimator.animator = psm.crossBurst;
		triggerAnimator.animators = new[] { psm.crossBurst };
		triggerAnimator.trigger = "Start";

		// Death and revive.
		player.deathAnimator = Anim("DeathPanel", U);
		Transform D = player.deathAnimator.transform;
		player.deathReason = Txt("DeathReason", D);
		lives.deathLivesText = new[] { Txt("DeathLives", D) };
		abilities.reviveButton = Btn("ReviveButton", D, () => abilities.SetAbility(3));
		Add<ColorSelector>(Img("ReviveIcon", abilities.reviveButton.transform).gameObject).key = "white";
		abilities.reviveAbilityCounter = Txt("ReviveCount", D);
		Label("ReviveTitle", D, "resurrectionTitle");
		// Refusing a revive raises refuseRevive through an AnimationTriggerEvent on the death
		// panel.
		Btn("RefuseReviveButton", D, Raise(D, "refuseRevive"));
		Btn("ReviveAdButton", D, () => ads.ShowAd("reviverewardad"));
		player.reviveAnimator = Anim("ReviveAnimator", U);

		// In-game power-up shops.
		abilities.fadeImage = Fade("AbilityFade", U, 0f);
		abilities.immortalityShopPanel = Pnl("ImmortalityShopPanel", U);
		// Both in-game buy buttons use OUTSIDE_TIER credit buttons, one for immortality and one
		// for time.
		abilities.immortalityButton = ShopButton("ImmortalityBuyButton", abilities.immortalityShopPanel.transform, StoreButtonTypes.CREDITBUTTON, Tier.OUTSIDE_TIER, ItemTypes.IMMORTALITY);
		abilities.immortalityText = Txt("ImmortalityShopText", abilities.immortalityShopPanel.transform);
		Label("ImmortalityShopTitle", abilities.immortalityShopPanel.transform, "immortalityTitle");
		Btn("CloseImmortalityShop", abilities.immortalityShopPanel.transform, abilities.HideInGameShop);
		abilities.infinityShopPanel = Pnl("InfinityShopPanel", U);
		abilities.infinityButton = ShopButton("InfinityBuyButton", abilities.infinityShopPanel.transform, StoreButtonTypes.CREDITBUTTON, Tier.OUTSIDE_TIER, ItemTypes.TIME);
		abilities.infinityStoreText = Txt("InfinityShopText", abilities.infinityShopPanel.transform);
		Label("InfinityShopTitle", abilities.infinityShopPanel.transform, "infiniteTimeTitle");
		Btn("CloseInfinityShop", abilities.infinityShopPanel.transform, abilities.HideInGameShop);
		abilities.immortalityPopUpAnimator = Anim("ImmortalityPopUp", U);
		abilities.infinityPopUpAnimator = Anim("InfinityPopUp", U);

		// Tutorials: one per level that teaches something new; a hand each, the first with stars.
		tutorials.tutorialPanel = Pnl("TutorialPanel", U, false);
		Transform T = tutorials.tutorialPanel.transform;
		tutorials.hand1 = Img("Hand1", T).gameObject;
		tutorials.hand2 = Img("Hand2", T).gameObject;
		// The two shared hands start inactive.
		tutorials.hand1.SetActive(false);
		tutorials.hand2.SetActive(false);
		// Tutorials are made for levels 0, 1 and 2, each with one hand bouncing 30 units down at
		// frequency 4; only level 0 animates the collectable.
		tutorials.tutorialItems = Enumerable.Range(0, 3).Select(level => {
			var tutorial = Ui<Tutorial>("Tutorial" + level, T);
			tutorial.hands = new[] { Img("Hand", tutorial.transform).gameObject };
			var bounce = Add<BouncingBehaviour>(tutorial.hands[0]);
			bounce.distance = 30f;
			bounce.frequency = 4f;
			bounce.direction = Vector3.down;
			tutorial.animateCollectable = level == 0;
			return new TutorialItem { tutorial = tutorial, level = level };
		}).ToArray();
		Stars("TutorialStars", T, true);

		// Pause panel.
		pause.panel = Pnl("PausePanel", C);
		Transform PA = pause.panel.transform;
		pause.canvasGroup = Add<CanvasGroup>(PA.gameObject);
		Label("PauseLevelLabel", PA, "level");
		pause.levelNumber = Txt("PauseLevelNumber", PA);
		pause.levelText = Txt("PauseLevelText", PA);
		// Both raise actions are made once and reused on every resume.
		UnityAction blurOff = Raise(PA, "blurOff"), fadeOff = Raise(PA, "gameFadeOff");
		Btn("ResumeButton", PA, () => {
			// Resume hides the pause panel, brings back the HUD and dots, unpauses, then clears
			// the blur and fade.
			pause.panel.HidePanel(); psm.panel.ShowPanel(); psm.dotsPanel.ShowPanel(); psm.Pause(false); blurOff(); fadeOff();
		});
		Btn("QuitButton", PA, () => { pause.panel.HidePanel(); gm.Quit(); });
		Btn("PauseLevelsButton", PA, () => { pause.panel.HidePanel(); menu.levelPanel.ShowPanel(); });

		// Level editor: slot list, tool panel, test-play panels.
		editables.panel = editSlotsPanel;
		// The level editor's slot list reuses the EditLevelsPanel that the menu's edit button
		// shows.
		editables.parentObject = Ui<RectTransform>("Slots", editSlotsPanel.transform);
		var slot = Btn("Slot", P, null);
		Add<EditableLevelButton>(slot.gameObject).buttonText = Txt("Number", slot.transform);
		editables.levelButtonPrefab = slot.transform;
		Btn("EditorBackButton", editSlotsPanel.transform, () => { editSlotsPanel.HidePanel(); gm.Quit(); });
		elm.panel = Pnl("EditorToolsPanel", C);
		elm.playPanel = Pnl("EditorPlayPanel", C);
		elm.pausePanel = Pnl("EditorPausePanel", C);
		Transform E = elm.panel.transform;
		elm.timeSlider = Ui<Slider>("TimeSlider", E);
		// The editor's level time ranges from 5 to 120, reported through SetTime.
		elm.timeSlider.minValue = 5;
		elm.timeSlider.maxValue = 120;
		elm.timeSlider.onValueChanged.AddListener(elm.SetTime);
		elm.timeSliderText = Txt("TimeSliderText", E);
		elm.shareButton = Btn("ShareButton", E, grid.Share);
		Btn("LoadLevelButton", E, grid.Save);
		grid.levelShareFailPanel = Pnl("LevelShareFailPanel", C);
		Btn("LevelShareFailBackButton", grid.levelShareFailPanel.transform, grid.levelShareFailPanel.HidePanel);
		Btn("SaveLevelButton", E, editables.SaveCustomLevel);
		Btn("TestLevelButton", E, elm.Play);
		Btn("QuitEditorButton", E, () => { elm.panel.HidePanel(); gm.Quit(); });
		elm.selectedToolIdentifier = Ui<RectTransform>("SelectedTool", E);
		elm.collectableCounterText = Txt("CollectableCount", E);
		elm.collectableButton = Btn("CollectableTool", E, () => elm.OnDragFromGUI(5));
		Btn("KeyTool", E, () => elm.OnDragFromGUI(10));
		Btn("BounceTool", E, () => elm.OnDragFromGUI(14));
		Btn("NodeTool", E, () => elm.OnDragFromGUI(1));
		// One button per DragToolType value, named after the value plus Tool; its click calls that
		// tool's SetSelected.
		foreach (DragToolType type in Enum.GetValues(typeof(DragToolType))) {
			var tool = Add<EditorDragTool>(Btn(type + "Tool", E, null).gameObject);
			tool.dragToolType = type;
			tool.GetComponent<Button>().onClick.AddListener(tool.SetSelected);
		}
		// The same is done for every ToolType value with EditorTool.
		foreach (ToolType type in Enum.GetValues(typeof(ToolType))) {
			var tool = Add<EditorTool>(Btn(type + "Tool", E, null).gameObject);
			tool.toolType = type;
			tool.GetComponent<Button>().onClick.AddListener(tool.SetSelected);
		}
		var tabs = Add<TabManager>(Go("EditorTabs", E, true));
		for (int i = 0; i < 2; i++) {
			// A copy of i for each lambda: the loop variable is shared, so without the copy both
			// tabs would see 2 after the loop.
			int tab = i;
			var t = Add<Tab>(Btn(i == 0 ? "NodesTab" : "ZonesTab", tabs.transform, null).gameObject);
			t.tabItem = Ui<RectTransform>("TabItem", t.transform);
			t.GetComponent<Button>().onClick.AddListener(() => { t.SelectTab(); elm.SetToolTab(tab); });
			// TabManager's tabs list must already exist when the component is added, because
			// FillDefaults only runs after the build.
			tabs.tabs.Add(t);
		}
		elm.counterCanvasGroup = Ui<CanvasGroup>("EditorCounter", C);
		elm.livesDeathText = Txt("EditorLivesDeath", C);
		Btn("EditorStopButton", elm.playPanel.transform, elm.Quit);
	}

	// ---- animation-clip events, fired when the trigger that starts the clip is set ----

	public static void OnTrigger(Animator animator, string trigger)
	{
		// Unity's object test is false for both null and destroyed objects, so calls before a
		// MenuScreen build or after it is torn down do nothing.
		if (!events || !player) return;
		if (animator == player.deathAnimator) {
			if (trigger == "start") {
				// The death clip ends with onDeathAnimationFinish, unless it waits in the revive offer.
				int serial = ++deathSerial;
				deathAnswered = false;
				events.After(DeathClip, () => {
					// Finishes only for the latest death, when neither exit nor exitRevive arrived
					// and the animator's revive flag is off.
					if (serial == deathSerial && !deathAnswered && !animator.GetBool("revive"))
						EventManager.TriggerEvent("onDeathAnimationFinish");
				});
			} else if (trigger == "exit") {
				// Marking the death answered silences the pending start callback, so
				// onDeathAnimationFinish fires once, DeathExitClip later.
				deathAnswered = true;
				events.After(DeathExitClip, () => EventManager.TriggerEvent("onDeathAnimationFinish"));
			} else if (trigger == "exitRevive") {
				// exitRevive only silences the death callback; revival goes on through the revive
				// animator's start.
				deathAnswered = true;
			}
		} else if (animator == player.reviveAnimator && trigger == "start") {
			// revivePlayer fires ReviveClip seconds after the revive clip starts.
			events.After(ReviveClip, () => EventManager.TriggerEvent("revivePlayer"));
		}
	}

	// ---- helpers ----

	static GameObject Go(string name, Transform parent = null, bool ui = false)
	{
		// UI objects get a RectTransform at creation, so layout code can cast their transform.
		var g = ui ? new GameObject(name, typeof(RectTransform)) : new GameObject(name);
		// Parenting with worldPositionStays false keeps local position and scale as set, not world
		// values.
		if (parent != null) g.transform.SetParent(parent, false);
		return g;
	}

	static T Add<T>(GameObject g) where T : Component
	{
		T c = g.AddComponent<T>();
		// Recording here is what makes a component eligible for Build's default pass.
		made.Add(c);
		return c;
	}

	static T Ui<T>(string name, Transform parent) where T : Component
	{
		var g = Go(name, parent, true);
		// A RectTransform is already the object's transform, so it is returned, not added, and it
		// is not recorded in made.
		return typeof(T) == typeof(RectTransform) ? (T)(Component)g.transform : Add<T>(g);
	}

	static Text Txt(string name, Transform parent) => Ui<Text>(name, parent);

	// A static label: its text comes from the localization file.
	static void Label(string name, Transform parent, string key) => Add<LocalizedText>(Txt(name, parent).gameObject).key = key;
	static Image Img(string name, Transform parent) => Ui<Image>(name, parent);

	// A full-screen black image at the given alpha.
	static Image Fade(string name, Transform parent, float alpha)
	{
		var i = Img(name, parent);
		i.color = new Color(0f, 0f, 0f, alpha);
		return i;
	}

	static Animator Anim(string name, Transform parent)
	{
		var a = Ui<Animator>(name, parent);
		// Every animator made here gets a 1 s state length; the tap effect sets 0.5 itself.
		a.stateLength = 1f;
		return a;
	}

	static Panel Pnl(string name, Transform parent, bool hideAtRun = true)
	{
		var p = Ui<Panel>(name, parent);
		// Panels hide at run unless the caller passes false.
		p.hideAtRun = hideAtRun;
		return p;
	}

	// A button with its image; the listener is what the inspector's onClick held.
	static Button Btn(string name, Transform parent, UnityAction onClick)
	{
		// The Button goes on the image's GameObject; a null listener leaves onClick empty, for
		// templates and wired-later buttons.
		var b = Add<Button>(Img(name, parent).gameObject);
		if (onClick != null) b.onClick.AddListener(onClick);
		return b;
	}

	static StoreItemButton ShopButton(string name, Transform parent, StoreButtonTypes type, Tier tier, ItemTypes itemType)
	{
		var b = Btn(name, parent, null);
		// The StoreItemButton shares the Button's object and keeps a reference to it and to its
		// Label text.
		var s = Add<StoreItemButton>(b.gameObject);
		s.button = b;
		s.buttonText = Txt("Label", b.transform);
		s.buttonType = type;
		s.tier = tier;
		s.itemType = itemType;
		return s;
	}

	static Transform Piece(string name, Transform parent)
	{
		// Pieces are plain, not UI, objects with a MeshRenderer whose material is named after the
		// piece.
		var g = Go(name, parent);
		Add<MeshRenderer>(g).material = new Material { name = name };
		return g.transform;
	}

	// Three star images (the first three children), their bursts and the credits label.
	static void Stars(string name, Transform parent, bool tutorial)
	{
		var gui = Ui<CollectableWinGUI>(name, parent);
		gui.tutorial = tutorial;
		// Each star image gets a Burst animator child, and childStarBursts keeps them in star
		// order 0 to 2.
		gui.childStarBursts = Enumerable.Range(0, 3).Select(i => Anim("Burst", Img("Star" + i, gui.transform).transform)).ToArray();
		gui.creditsGained = Txt("CreditsGained", gui.transform);
		gui.creditsGainedBackgroudBurst = Anim("CreditsBurst", gui.transform);
	}

	// UI events cannot call the static EventManager: the scene's went through an AnimationTriggerEvent.
	static UnityAction Raise(Component on, string eventName)
	{
		// One AnimationTriggerEvent per GameObject is reused for every event raised on it.
		var t = on.GetComponent<AnimationTriggerEvent>() ?? Add<AnimationTriggerEvent>(on.gameObject);
		return () => t.TriggerEvent(eventName);
	}

	/// <summary>
	/// The curve runs from (0,0) to (1,1) with slope 1 at both ends, so it maps a value to itself.
	/// </summary>
	static Reward Rew(ItemTypes type, bool round, float probability, int min, int max) => new Reward {
		name = type.ToString(), type = type, toBeRounded = round, probability = probability, minRewardValue = min, maxRewardValue = max,
		probCurve = new AnimationCurve(new Keyframe(0, 0, 1, 1), new Keyframe(1, 1, 1, 1)) };

	/// <summary>
	/// The title key also names the item and its sprite; every item shows its owned quantity.
	/// </summary>
	static StoreItemData Item(ItemTypes type, string title, string text, string color, params TierData[] tiers) => new StoreItemData {
		name = title, itemSprite = new Sprite { name = title }, itemTitleKey = title, itemTextKey = text, itemColorKey = color,
		purchasableType = type, displayOwnedQuantity = true, tierDatas = tiers.ToList() };

	static TierData Ad(string placement) => new TierData { storeItemButtonType = StoreButtonTypes.ADBUTTON, adToCall = placement };
	static TierData Credit(Tier tier) => new TierData { storeItemButtonType = StoreButtonTypes.CREDITBUTTON, tier = tier };

	// Unity's serializer gives every serialized field of a scene script a value: empty strings,
	// arrays and lists, and new instances of [Serializable] classes.
	static void FillDefaults(object o, int depth)
	{
		// Recursion stops below depth 7, eight levels in all, so classes that nest each other
		// cannot recurse without end.
		if (depth > 7) return;
		// Walks the type and its global-namespace base types, stopping at the first namespaced
		// base such as MonoBehaviour.
		for (Type t = o.GetType(); t != null && t.Namespace == null; t = t.BaseType)
			foreach (var f in t.GetFields(BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic | BindingFlags.DeclaredOnly)) {
				// Skips readonly fields, NonSerialized fields, private fields without
				// SerializeField, and fields already holding a value.
				if (f.IsInitOnly || f.IsNotSerialized || !(f.IsPublic || f.IsDefined(typeof(SerializeField))) || f.GetValue(o) != null)
					continue;
				Type ft = f.FieldType;
				object v = null;
				if (ft == typeof(string)) v = "";
				else if (ft.IsArray) v = Array.CreateInstance(ft.GetElementType(), 0);
				else if (ft.IsGenericType && ft.GetGenericTypeDefinition() == typeof(List<>)) v = Activator.CreateInstance(ft);
				else if (ft.IsClass && !ft.IsAbstract && (ft.Attributes & TypeAttributes.Serializable) != 0 && !typeof(Object).IsAssignableFrom(ft)
					&& !typeof(Delegate).IsAssignableFrom(ft) && ft.GetConstructor(Type.EmptyTypes) != null) {
					v = Activator.CreateInstance(ft);
					FillDefaults(v, depth + 1);
				}
				if (v != null) f.SetValue(o, v);
			}
	}
}

/// <summary>
/// The host's own behaviour in MenuScreen: plays the clips that run by themselves (the menu intro,
/// the theme on awake) and raises clip events after their clip's time.
/// </summary>
public class HostEvents : MonoBehaviour
{
	internal AudioSource theme;

	/// <summary>
	/// Start plays the theme and schedules the intro end, which makes the menu buttons
	/// interactable.
	/// </summary>
	void Start()
	{
		theme.Play();
		// The intro clip ends by calling ActivateMenuButtons.Activate.
		After(Scenes.IntroClip, () => {
			// Menu builds one ActivateMenuButtons, on the menu panel, which is the one found here.
			FindObjectOfType<ActivateMenuButtons>().Activate();
			Scenes.IntroDone = true;
		});
	}

	/// <summary>
	/// The coroutine runs on this behaviour, so the action is lost if this object is disabled or
	/// destroyed before the delay ends.
	/// </summary>
	public void After(float seconds, Action action) => StartCoroutine(Delayed(seconds, action));

	IEnumerator Delayed(float seconds, Action action)
	{
		// WaitForSeconds uses scaled time, so a zero time scale holds every delayed event.
		yield return new WaitForSeconds(seconds);
		action();
	}
}
