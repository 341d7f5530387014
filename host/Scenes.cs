using System;
using System.Collections.Generic;
using System.Linq;
using UnityEngine;

namespace Host
{
	// The scenes the game loads by name: their root objects, the components the code expects there, the prefabs,
	// and the few Inspector values that must not be blank. Every other Inspector field gets a blank object (SceneBuilder).
	public static class Scenes
	{
		public const string Boot = "Boot";

		static readonly Dictionary<string, Action<SceneBuilder>> s_Table = new Dictionary<string, Action<SceneBuilder>>
		{
			[Boot] = s => s.Root("CheckOS", "CheckOS"),
			["SplashScene01"] = s =>
			{
				GameObject root = s.Root("UI Root", "UIRoot");
				s.Child(root, "Camera", "UnityEngine.Camera", "UICamera");
				s.Child(root, "PopupDialog", "UI_Popup");
				GameObject login = s.Child(root, "UILogin", "UILogin");
				// Terms: shown first; checking both toggles (wired to CheckProvision) gives the login panel
				GameObject provision = s.Child(login, "m_PanelProvision");
				s.Set("UILogin", "m_PanelProvision", provision);
				s.Set("UILogin", "m_PanelLogin", s.Template(login, "m_PanelLogin"));
				Label(s, provision, "Provision", "Terms of service and privacy policy");
				foreach (string toggle in new[] { "m_ToggleProv1", "m_ToggleProv2" })
				{
					UIToggle agree = Label(s, provision, toggle, toggle == "m_ToggleProv1" ? "I agree to the terms of service" : "I agree to the privacy policy", "UIToggle").GetComponent<UIToggle>();
					s.Set("UILogin", toggle, agree);
					agree.onChange.Add(new EventDelegate(login.GetComponent<UILogin>().CheckProvision));
				}
				s.Root("LocalizationLoader", "LocalizationLoader");
				s.Set("LocalizationLoader", "googleDriveSheetKey", "Localization");
				s.Root("BGMManager", "BGMManager");
				s.Root("SoundManager", "SoundManager");
			},
			["GameScene01_test1"] = s =>
			{
				GameObject root = s.Root("UI Root", "UIRoot");
				s.Child(root, "Camera", "UnityEngine.Camera", "UICamera");
				foreach (string manager in new[] { "UIManager", "TutorialUICustom", "UIAtlasManager", "SoundManager", "MissionManager", "StoreItemManager", "DaliyEventManager", "RewardManager", "PresentManager", "DebugMode" })
					s.Child(root, manager, manager);
				GameObject lobby = s.Child(root, "m_Lobby");
				s.Set("UIManager", "m_Lobby", lobby);
				s.Child(lobby, "UI_OPMainLobby_Character", "UI_OPMainLobby_Character");
				foreach (string field in new[] { "m_InGameUI", "m_EnemyPanelRoot" })
					s.Set("UIManager", field, null); // UIInGameController hands them over from GameScene01_test2
				s.Set("UI_OPMainLobby_Character", "m_AniController", null);
				s.Child(lobby, "UIMainLobbyBG", "UIMainLobbyBG");
				foreach (string popup in new[] { "m_Popup", "m_EXIT_Popup", "m_PopupRevival" })
					s.Set("UIManager", popup, s.Of(s.Template(root, popup, "UI_Popup", popup == "m_PopupRevival" ? "UIRevival_Time" : "UI_Popup"), "UI_Popup"));
				// the revival popup: UIRevival_Time counts down on the popup's text; the video button's second child is its label
				Component revival = s.Get("UIRevival_Time");
				s.Set(revival, "m_UI_Popup", s.Of(revival.gameObject, "UI_Popup"));
				Component revivalText = s.Of(s.Child(revival.gameObject, "m_Time_Lable", "UILabel"), "UILabel");
				s.Set(revival, "m_Time_Lable", revivalText);
				s.Set(s.Of(revival.gameObject, "UI_Popup"), "textLabel", revivalText);
				GameObject video = s.Child(revival.gameObject, "videoRebornButtonGo");
				s.Child(video, "Icon");
				s.Child(video, "Label", "UILabel");
				s.Set(s.Of(revival.gameObject, "UI_Popup"), "videoRebornButtonGo", video);
				// the pause panel Escape opens in play; its booster icon is copied a booster in use
				GameObject pause = s.Template(root, "m_InGame_Pause", "UI_InGame_Pause");
				s.Set("UIManager", "m_InGame_Pause", s.Of(pause, "UI_InGame_Pause"));
				s.Set("UI_InGame_Pause", "m_BoosterItem", s.Template(pause, "m_BoosterItem", "UISprite"));

				GameObject store = s.Template(root, "m_UISkillStore", "UI_SkillStore");
				s.Set("UIManager", "m_UISkillStore", store);
				s.Set("UI_SkillStore", "m_Slots", s.Children(store, "Slot", "UISlot", 3));
				GameObject mystiques = s.Child(store, "m_InventoryMystique", "UIInventoryMystique");
				s.Set("UI_SkillStore", "m_InventoryMystique", mystiques);
				s.Set("UIInventoryMystique", "m_Item", s.Template(mystiques, "m_Item", "UISlotMystique"));
				GameObject artifacts = s.Child(store, "m_InventoryArtifact", "UIInventoryArtifact");
				s.Set("UI_SkillStore", "m_InventoryArtifact", artifacts);
				s.Set("UIInventoryArtifact", "m_SlotPrefab", s.Template(artifacts, "m_SlotPrefab", "UISlot"));
				GameObject enchant = s.Child(store, "m_Enchant", "UI_ShopItem_Enchant");
				s.Set("UI_ShopItem_Enchant", "m_EnchantWait", s.Template(enchant, "m_EnchantWait", "AutoCloseUI", "UI_ShopItem_EnchantWait"));
				s.Set("AutoCloseUI", "m_fCloseTime", 1f);
				// the inventories' grids (GetComponentInChildren<UIGrid>; the mystiques' cells go under m_Item_Panel)
				s.Set("UIInventoryMystique", "m_Item_Panel", s.Child(mystiques, "m_Item_Panel", "UIGrid"));
				s.Child(artifacts, "Grid", "UIGrid");
				// the wait message (UILoading) shows an artifact on a slot of its own, not on the inventory's template
				GameObject wait = s.Child(root, "m_WaitPopup", "UILoading");
				s.Set("UIManager", "m_WaitPopup", s.Of(wait, "UILoading"));
				s.Set("UILoading", "m_Slot", s.Of(s.Child(wait, "m_Slot", "UISlot"), "UISlot"));

				GameObject stance = s.Template(root, "m_Lobby_Stance", "UI_FistStore");
				s.Set("UIManager", "m_Lobby_Stance", stance);
				s.Set("UI_FistStore", "m_SlotPrefab", s.Template(stance, "m_SlotPrefab", "UISlot"));
				GameObject rank = s.Child(root, "m_TotalRank", "UI_TotalRank");
				s.Set("UI_TotalRank", "m_RankInfos", s.Children(rank, "RankInfo", "UI_RankInfo", 3));
				// Leaderboard: the panel a rank info opens, with its list of players
				GameObject board = s.Template(rank, "m_LeaderboardPanel");
				s.Set("UI_TotalRank", "m_LeaderboardPanel", board);
				s.Set("UI_TotalRank", "m_RankList", RankList(s, board));
				GameObject friend = s.Template(root, "m_Lobby_Friend", "UIFriend", "UIEscUnit");
				s.Set("UIManager", "m_Lobby_Friend", friend);
				s.Set("UIFriend", "m_ItemPrefab", s.Template(friend, "m_ItemPrefab", "UIUserInfoPanel", "UIFriendButtonControl", "UIFriendSelectBtnControl"));
				// Friends: the tabs, and the profile a row's button opens
				Component friends = s.Of(friend, "UIFriend");
				foreach (string[] tab in new[] { new[] { "m_ToggleFriend", "SetUIStateFriend" }, new[] { "m_ToggleWait", "SetUIStateWaitRequest" }, new[] { "m_ToggleFind", "SetUIStateStranger" } })
					s.Set(friends, tab[0], Toggle(s, friend, tab[0], friends, tab[1], 1));
				s.Set("UIManager", "m_UserPopup", s.Of(s.Template(root, "m_UserPopup", "UIUserDetailInfo", "UIEscUnit"), "UIUserDetailInfo"));
				GameObject mission = s.Template(root, "m_Mission", "UI_Mission", "UIEscUnit");
				s.Set("UI_Mission", "m_Item", s.Template(mission, "m_Item", "UI_MissionInfo"));
				// missions: the lobby's button opens the screen, its two tabs fill the list, the notice shows what was reached; the lobby's new-mail mark
				Opener(s, lobby, "MissionButton", mission);
				Component missions = s.Of(mission, "UI_Mission");
				foreach (string[] tab in new[] { new[] { "m_MissionToggle", "SetMissionList" }, new[] { "m_ToggleAchieve", "SetAchieveList" } })
					s.Set(missions, tab[0], Toggle(s, mission, tab[0], missions, tab[1], 2));
				s.Child(root, "UI_Mission_Notice", "UI_Mission_Notice");
				s.Child(lobby, "UI_MailCheck", "UI_MailCheck");
				GameObject books = s.Template(root, "BookList", "UI_ShopItem_BookList", "UIEscUnit");
				s.Set("UI_ShopItem_BookList", "m_Item", s.Template(books, "m_Item", "UI_ShopItem_SelectAritifact"));
				// the gacha (UI_ShopItem_Buy) behind its button in the item store, its result, and the item book with its grid and info
				GameObject gacha = s.Template(store, "m_ShopItemBuy", "UI_ShopItem_Buy", "UIEscUnit");
				Opener(s, store, "BtnDraw", gacha);
				GameObject draw = s.Child(gacha, "m_ResultEffect");
				s.Set("UI_ShopItem_Buy", "m_ResultEffect", draw);
				foreach (string effect in new[] { "m_Normaleffect", "m_RareEffect" })
					s.Set("UI_ShopItem_Buy", effect, s.Child(draw, effect, "UnityEngine.Animation"));
				foreach (string slot in new[] { "m_NormalEffectSlot", "m_RareEffectSlot" })
					s.Set("UI_ShopItem_Buy", slot, s.Of(s.Child(draw, slot, "UISlot"), "UISlot"));
				s.Set("UI_ShopItem_Buy", "m_UIItemBookList", books);
				GameObject result = s.Template(gacha, "m_UIBuyResult", "UI_ShopItem_BuyResult");
				s.Set("UI_ShopItem_Buy", "m_UIBuyResult", s.Of(result, "UI_ShopItem_BuyResult"));
				((UIButton)s.Of(s.Child(result, "BtnRetry", "UIButton"), "UIButton")).onClick.AddRange(new[] { new EventDelegate(() => result.SetActive(false)), new EventDelegate(((UI_ShopItem_BuyResult)s.Of(result, "UI_ShopItem_BuyResult")).RetryBuy) });
				s.Set("UI_ShopItem_BookList", "m_Item_Panel", s.Child(books, "m_Item_Panel", "UIGrid"));
				s.Set("UI_ShopItem_BookList", "m_Info_Panel", s.Template(root, "m_Info_Panel", "UI_ShopItem_BookInfo", "UIEscUnit"));
				GameObject cash = s.Template(root, "m_CashStore", "UICashShop", "UIEscUnit");
				s.Set("UICashShop", "m_Template", s.Template(cash, "m_Template", "UICashShopUnit"));
				// the cash shop's package and VIP special popups, one each, opened by a cell of their tab
				s.Set("UICashShopUnit", "m_PackagePopup", s.Of(s.Template(cash, "m_PackagePopup", "UICashPackagePopup", "UIEscUnit"), "UICashPackagePopup"));
				s.Set("UICashShopUnit", "m_SpecialPopup", s.Of(s.Template(cash, "m_SpecialPopup", "UICashSpecialPopup", "UIEscUnit"), "UICashSpecialPopup"));
				// the booster store (StoreItem) the stage buttons open: a toggle, a count and a name a row of SuvivalItem.csv
				GameObject boosters = s.Template(root, "StoreItem", "StoreItem", "UIEscUnit");
				s.Set("UIManager", "m_Lobby_GameStore", boosters);
				s.Set("UIManager", "m_Lobby_WorldMap", s.Template(root, "m_Lobby_WorldMap", "UIEscUnit"));	// the stage list the store opens from
				int boosterCount = GameInfo.ReadRows("SuvivalItem").Count - 1;
				s.Set("StoreItem", "m_BuyItemButton", Enumerable.Range(0, boosterCount).Select(i => s.Child(boosters, "m_BuyItemButton" + i, "UIToggle")).ToArray());
				s.Set("StoreItem", "m_PlayerItemCount", s.Children(boosters, "m_PlayerItemCount", "UILabel", boosterCount));
				s.Set("StoreItem", "m_PlayerItemName", s.Children(boosters, "m_PlayerItemName", "UILabel", boosterCount));
				// Survival store: the league's ranking and the reward for the player's place
				GameObject ranking = s.Child(s.Get("StoreItem").gameObject, "m_UIRanking", "UIRanking");
				s.Set("StoreItem", "m_UIRanking", s.Of(ranking, "UIRanking"));
				s.Set("UIRanking", "m_RankList", RankList(s, ranking));
				s.Set("UIManager", "m_UIResult", s.Template(root, "m_UIResult", "UIPanel_ResultControl"));
				// result screen: the stage result with its OK, the clear reward boxes and the level reward, each opened by UIPanel_ResultControl
				GameObject resultControl = s.Get("UIPanel_ResultControl").gameObject;
				GameObject stageResult = s.Child(resultControl, "m_FailStage", "UIPanel_Result");
				s.Set("UIPanel_ResultControl", "m_FailStage", stageResult);
				foreach (string title in new[] { "m_ClearTitle", "m_FailTitle", "m_ClearAni" })
					s.Set("UIPanel_Result", title, s.Child(stageResult, title, "UnityEngine.Animation"));
				GameObject boxes = s.Child(resultControl, "m_Selecttreasure", "UIPanel_RewardBox");
				s.Set("UIPanel_ResultControl", "m_Selecttreasure", boxes);
				s.Set("UIPanel_RewardBox", "m_ItemList", s.Children(boxes, "Box", "UIPanel_RewardBoxResult", 3));
				s.Set("UIPanel_RewardBox", "rewardIcons", s.Children(boxes, "RewardIcon", "UnityEngine.Animation", 3).Cast<Component>().Select(c => c.gameObject).ToArray());
				s.Set("UIPanel_RewardBox", "rewardTexts", s.Children(boxes, "RewardText", "UILabel", 3));
				GameObject levelReward = s.Child(resultControl, "m_ClearLevelReward", "UIPanel_Reward_ClearLevel");
				s.Set("UIPanel_ResultControl", "m_ClearLevelReward", levelReward);
				s.Set("UIPanel_Reward_ClearLevel", "LevelSlot", s.Children(levelReward, "LevelSlot", "UISlot", 3));
				// the "complete" message closes by a tap on it
				GameObject complete = s.Template(root, "m_Complete", "UI_Complete", "UIPanel", "UIButton", "UIEscUnit");
				s.Set("UIManager", "m_Complete", complete);
				complete.GetComponent<UIButton>().onClick.Add(new EventDelegate(() => complete.SetActive(false)));
				s.Set("UIManager", "m_EnemyPanelPrefab", s.Prefab("EnemyPanel", "UIPanel", "UIEnemyPanel"));
				s.Set("UIMainLobbyBG", "m_StaminasSprite", s.Children(lobby, "Stamina", "UISprite", 5));
				GameObject attend = s.Template(root, "m_AttendCheck", "UIAttendCheck");
				s.Set("UIAttendCheck", "m_Slots", s.Children(attend, "Day", "UIAttendReward", 7));
				// Notices: the lobby's notice panel, then the image notice, special offer and daily event popups; Escape closes each
				GameObject notice = s.Template(lobby, "m_PanelNotice", "UIEscUnit");
				s.Set("UIMainLobbyBG", "m_PanelNotice", notice);
				s.Set("UIMainLobbyBG", "m_LabelNotice", s.Of(s.Child(notice, "m_LabelNotice", "UILabel"), "UILabel"));
				notice.GetComponent<UIEscUnit>().onEsc.Add(new EventDelegate(() => notice.SetActive(false)));
				notice.GetComponent<UIEscUnit>().onEsc.Add(new EventDelegate(s.Get("UIMainLobbyBG").GetComponent<UIMainLobbyBG>().OnclickHideNotice));
				attend.AddComponent<UIEscUnit>();
				foreach (string popup in new[] { "m_UIImageNotice UIImageNotice", "m_SpecialPopup UISpecialItemPopUp", "m_DailyEventPopup UIDailyEventPopUp" })
				{
					GameObject go = s.Template(root, popup.Split(' ')[0], popup.Split(' ')[1], "UIEscUnit");
					s.Set("UIManager", popup.Split(' ')[0], go);
					s.Set(s.Of(go, popup.Split(' ')[1]), "m_UIToggle", Label(s, go, "m_UIToggle", "Don't show again today", "UIToggle").GetComponent<UIToggle>());
				}
				// Nickname and options, each opened by its lobby button, and the debug mode button
				Opener(s, lobby, "NickNameBtn", s.Template(root, "UINickName", "UINickName", "UIEscUnit"));
				Opener(s, lobby, "OptionBtn", s.Template(root, "UIOption", "UIOption", "UIEscUnit"));
				GameObject debug = s.Child(lobby, "DebugModeBtn", "DebugModeBtn", "UIButton");
				debug.GetComponent<UIButton>().onClick.Add(new EventDelegate(debug.GetComponent<DebugModeBtn>().SetBtn));
				// present lottery: the lobby's present button opens it, its draw picks one of three boxes
				GameObject present = s.Template(root, "m_UIPresent", "UI_Present", "UIEscUnit");
				s.Set("UIManager", "m_UIPresent", present);
				s.Set(s.Of(s.Child(lobby, "PresentBtn", "OpenUI"), "OpenUI"), "m_OpenUI", present);
				GameObject presentDraw = s.Template(present, "m_PreasentDraw", "UI_Present_Draw");
				s.Set("UI_Present", "m_PreasentDraw", presentDraw);
				foreach (string box in new[] { "m_Item1", "m_Item2", "m_Item3" })
					s.Set("UI_Present_Draw", box, s.Of(s.Child(presentDraw, box, "UI_Present_Result"), "UI_Present_Result"));
				s.Set("UI_Present_Draw", "m_CloseBut", Button(s, presentDraw, "m_CloseBut", () => presentDraw.SetActive(false)));	// shown with the boxes' prizes
				foreach (string pool in new[] { "Character", "Weapon", "Effect", "Item" })
					s.Child(root, pool + "Pool", "PathologicalGames.SpawnPool");
				// The tutorial: its 14 effects, its reward popup, and the lobby buttons its steps raise (a panel with its button)
				GameObject tutorial = s.Get("TutorialUICustom").gameObject;
				s.Set("TutorialUICustom", "m_Tutorial_Effect", Enumerable.Range(0, 14).Select(i => s.Template(tutorial, "m_Tutorial_Effect" + i)).ToArray());
				s.Set("TutorialUICustom", "m_Tutorial_Reward", s.Template(tutorial, "m_Tutorial_Reward", "UI_Tutorial_Reward"));
				GameObject speech = s.Child(tutorial, "m_Tutorial_Char");
				s.Set("TutorialUICustom", "m_Tutorial_Char", speech);
				s.Set("TutorialUICustom", "m_Tutorial_Label", s.Of(s.Child(speech, "m_Tutorial_Label", "UILabel"), "UILabel")); // the text shows with its speaker
				GameObject stanceBtn = Button(s, lobby, "StanceBtn", () => UI_OPMainLobby_Character.Instance.OnClickStance());
				s.Set("TutorialUICustom", "m_Tutorial_Stance_Obj", new[] { stanceBtn });
				s.Set("TutorialUICustom", "m_Tutorial_InGame_Obj", new[] { "InGame0", "StageBtn", "WorldMapStage", "ShopItem", "ShopBuyBtn", "InGame5", "InGame6", "InGame7" }.Select(n => s.Child(lobby, n, "UIPanel", "UIButton")).ToArray());
				// The buttons the stance tutorial marks are the real ones: the stance store's info and exit, the info's enchant, the popup's
				// OK and confirm; then the lobby's stage button, the world map's next stage and the booster store's first buy button
				GameObject itemInfo = s.Template(root, "m_ItemPopup", "UIItemInfo", "UIEscUnit");
				UIItemInfo info = itemInfo.GetComponent<UIItemInfo>();
				UI_FistStore fists = stance.GetComponent<UI_FistStore>();
				UIManager ui = s.Get("UIManager").GetComponent<UIManager>();
				UI_Popup dialog = ui.m_Popup;
				s.Set("UIManager", "m_ItemPopup", info);
				s.Set("UIManager", "m_ItemInfoPopup", itemInfo);
				s.Set("TutorialUICustom", "m_Tutorial_TempBtn", Button(s, stance, "InfoBtn", fists.OnClickInfo));
				s.Set(fists, "ExitBtn", Button(s, stance, "ExitBtn", fists.Exit));
				s.Set(info, "m_BtnEnchantFist", Button(s, itemInfo, "m_BtnEnchantFist", info.FistEnchant));
				s.Set("TutorialUICustom", "m_Tutorial_UIItemInfo_Btn", info.m_BtnEnchantFist);
				foreach (string field in new[] { "okButtonGo", "confirmButtonGo" })
					s.Set(dialog, field, Button(s, dialog.gameObject, field, dialog.OnClickOk));
				s.Set("TutorialUICustom", "m_Tutorial_EntOK_Btn", dialog.okButtonGo);
				s.Set("TutorialUICustom", "m_Tutorial_Confirm_Btn", dialog.confirmButtonGo);
				GameObject[] steps = tutorial.GetComponent<TutorialUICustom>().m_Tutorial_InGame_Obj;
				steps[1].GetComponent<UIButton>().onClick.Add(new EventDelegate(ui.SetStoreType_Stage));
				steps[2].GetComponent<UIButton>().onClick.Add(new EventDelegate(() => ui.OpenShop(false, PlayerInfo.Instance.m_ClearedStages_Nomal.Count)));
				steps[4].GetComponent<UIButton>().onClick.Add(new EventDelegate(boosters.GetComponent<StoreItem>().BuySelectItem));
			},
			["GameScene01_test2"] = s =>
			{
				GameObject camera = s.Root("Main Camera", "UnityEngine.Camera", "FollowPlayer", "StormEffect", "RetroFilmEffect", "WaveScaleEffect", "MotionBlur", "GrayscaleEffect");
				camera.tag = "MainCamera";
				foreach (string effect in new[] { "StormEffect", "RetroFilmEffect", "WaveScaleEffect", "MotionBlur", "GrayscaleEffect" })
					((Behaviour)s.Of(camera, effect)).enabled = false; // the rounds that use them turn them on
				foreach (string manager in new[] { "GameManager", "StreamManager", "EffectManager", "BackgroundManager", "DropObjManager", "TimeScaleManager",
					"SkillManager", "BonusManager", "BossManager", "BrawlController", "SpecialAttackManager", "FeverManager", "AutoPlayer", "PVPManager" })
					s.Root(manager, manager);
				s.Set("StreamManager", "m_Boss_Raid", s.Of(s.Template(s.Get("StreamManager").gameObject, "m_Boss_Raid", "InGameBoss"), "InGameBoss"));
				s.Set("TimeScaleManager", "m_Camera", camera);
				Fighter(s, s.Root("Hero", "Hero", "CharAnimationController", "UnityEngine.Rigidbody2D"), "Hero");
				s.Root("Ground", "UnityEngine.BoxCollider2D").tag = "ground";	// where the fighters stand and a flung body lands

				GameObject controller = s.Root("UIInGameController", "UIInGameController");
				GameObject ui = s.Child(controller, "m_InGameUI");
				s.Set("UIInGameController", "m_InGameUI", ui);
				s.Set("UIInGameController", "m_InGameTutorialObjs", s.Children(ui, "Tutorial", "UnityEngine.Transform", 3)); // TutorialUICustom's in-game steps 5 to 7
				foreach (string part in new[] { "UIHUD", "UIUnitController", "UIGuide", "UIGuide_Smash", "UITheOne", "UIFatality", "UIFlyIn", "UIScore", "UIHUD_RankScore",
					"UIHUD_Star", "UIInGameStyleRoulette", "UIInGame_SlotManager", "UIEffect" })
					s.Child(ui, part, part);
				GameObject fever = s.Child(s.Child(s.Get("UIHUD").gameObject, "FeverGroup"), "FeverFrame");
				s.Set("UIHUD", "m_FeverBar", s.Of(s.Child(fever, "m_FeverBar", "UISprite"), "UISprite")); // UIHUD shows the group in survival
				// each part of the HUD under the object UIHUD shows and hides: the stage's life bar and kill count, or the boss round's
				// two bars; the speed round's clock
				Component hud = s.Get("UIHUD");
				GameObject stageBar = Part(s, hud, hud.gameObject, "m_StageBar_obj");
				foreach (string bar in new[] { "m_LifeBarBG", "m_LifeBar", "m_LifeBarItem" })
					Part(s, hud, stageBar, bar, "UISprite");
				Part(s, hud, stageBar, "m_LifeBarEffect");
				GameObject bossBar = Part(s, hud, hud.gameObject, "m_BossBar_obj");
				foreach (string bar in new[] { "m_BossLifeBar", "m_BossLifeBar_Hero" })
					Part(s, hud, bossBar, bar, "UISprite");
				foreach (string effect in new[] { "m_BossLifeBarEffect", "m_BossLifeBarEffec_Hero" })
					Part(s, hud, bossBar, effect);
				Part(s, hud, Part(s, hud, hud.gameObject, "m_KillCount_Obj"), "m_KillCount", "UILabel");
				GameObject clock = Part(s, hud, hud.gameObject, "m_timeUI");
				foreach (string label in new[] { "m_Time", "m_TimeEffectLabel" })
					Part(s, hud, clock, label, "UILabel");
				// The One's touch area, shown once its gauge is a third full: a flick on it starts The One
				s.Set("UIUnitController", "m_TheOne_Touch", s.Template(s.Get("UIUnitController").gameObject, "m_TheOne_Touch", "CheckTheOneFlick"));
				s.Set("UIInGameController", "m_AniController", s.Of(s.Child(controller, "m_AniController", "CharAnimationLobby"), "CharAnimationLobby"));

				GameObject enemy = Fighter(s, s.Prefab("Enemy", "Enemy", "CharAnimationController", "UnityEngine.CircleCollider2D", "UnityEngine.Rigidbody2D"), "Enemy");
				s.Set(s.Of(enemy, "Enemy"), "m_Boss_Cannon_Weapon", s.Of(s.Child(enemy, "m_Boss_Cannon_Weapon", "InGameBoss_Hand"), "InGameBoss_Hand"));
				s.Set("StreamManager", "m_EnemyPrefab", enemy);
				GameObject boss = Fighter(s, s.Prefab("Boss_Raid", "Enemy", "InGameBoss", "CharAnimationController", "UnityEngine.Rigidbody2D"), "Enemy");
				s.Set("StreamManager", "m_Boss_RaidPrefab", boss);
				s.Set("StreamManager", "m_BallObject", s.Prefab("Ball", "Ball", "UnityEngine.Rigidbody2D", "UnityEngine.SpriteRenderer"));
				GameObject weapon = s.Prefab("Weapon", "Weapon", "UnityEngine.Rigidbody2D");
				s.Child(weapon, "Sprite", "UnityEngine.SpriteRenderer");
				foreach (string sprites in new[] { "m_Swords", "m_Staffs", "m_Clubs", "m_LightSword", "m_Nunchaku", "m_Bows" })
					s.Set(s.Of(weapon, "Weapon"), sprites, Sprites(5)); // the fifth sword is the glory and defender sword
				s.Set("GameManager", "m_WeaponObject", weapon);
				GameObject hat = s.Prefab("Hat", "Hat");
				s.Child(hat, "Sprite", "UnityEngine.SpriteRenderer");
				s.Set("GameManager", "m_HatObject", hat);
				List<GameObject> effects = new List<GameObject>();
				foreach (string effect in s_Effects)
					effects.Add(s.Prefab(effect, "UnityEngine.Animation", "UnityEngine.ParticleSystem", effect == "Ghost" || effect == "GhostAura" || effect == "Split" ? effect : "UnityEngine.Transform",
						effect.StartsWith("Ghost") || effect == "Split" ? "UnityEngine.SpriteRenderer" : "UnityEngine.Transform")); // Ghost and GhostAura fade their own sprite
				s.Set("EffectManager", "m_EffectPrefebs", effects.ToArray());
				// the cut body a light sword or nunchaku leaves (Split): it falls by its own body, on one of four cut sprites, then the fallen one
				Component split = s.Get("Split");
				split.gameObject.AddComponent<Rigidbody2D>();
				split.gameObject.AddComponent<CircleCollider2D>();
				s.Set(split, "m_Dead_t", Sprites(5));
				foreach (GameObject fighter in new[] { enemy, boss })
					s.Set(s.Of(fighter, "Enemy"), "m_AniController", s.Of(fighter, "CharAnimationController"));
				foreach (string drops in new[] { "m_DropObject_Ground_Public", "m_DropObject_Map1", "m_DropObject_Map2", "m_DropObject_Map3", "m_DropObject_Map4", "m_DropObject_Map5", "m_DropObject_Map6", "m_DropObject_Map7" })
				{
					GameObject drop = s.Prefab(drops, "DropObject_List");
					s.Set(s.Of(drop, "DropObject_List"), "m_Style", Enum.ToObject(SceneBuilder.FindType("DropObject_List+eType"), 1)); // DropObj
					s.Set("DropObjManager", drops, new[] { drop });
				}
				s.Set("UIGuide", "m_WeaponIconPrefab", s.Prefab("WeaponIcon", "UISprite")); // a thrown weapon's icon in the guide (dagger, bomb rounds)
				s.Set("UIGuide", "m_Heal", s.Child(s.Get("UIGuide").gameObject, "m_Heal", "UnityEngine.Animation", "UnityEngine.SpriteRenderer"));
				GameObject slots = s.Get("UIInGame_SlotManager").gameObject;
				foreach (string kind in new[] { "Mystique", "Artifact" })
					s.Set("UIInGame_SlotManager", "m_" + kind + "_Slot", new[] { 0, 1, 2 }.Select(i => s.Child(slots, kind + i, "UIInGame_SlotItem_" + kind)).ToArray());
				// the smash guide's targets and click effect, hidden until StartSmash / ClickSmash
				foreach (string part in new[] { "m_TargetImg1", "m_TargetImg2", "m_TargetClickEffect" })
					s.Set("UIGuide_Smash", part, s.Template(s.Get("UIGuide_Smash").gameObject, part));
				// a mystique slot's flash when its skill fires
				foreach (Component slot in slots.GetComponentsInChildren<UIInGame_SlotItem_Mystique>())
					s.Set(slot, "m_Effect_SkillActive", s.Template(slot.gameObject, "m_Effect_SkillActive"));
			},
		};

		// The effect prefabs EffectManager creates by name (an effect with a class of its own carries it).
		static readonly string[] s_Effects = ("Effect_Aura_Purpple Effect_Avatar Effect_BackRay Effect_Ball_Blood Effect_Ball_Hit Effect_Blizzard Effect_BloodExplosion "
			+ "Effect_Blood_Bonus Effect_Blood_Heart Effect_Blood_HeartEnd Effect_Blood_Impale Effect_Bomb_Frag0 Effect_Bomb_Smoke Effect_BuffExplosion Effect_Cannon_Damage "
			+ "Effect_Cannon_Destroy Effect_Cannon_FireExplosion Effect_Dagger_Hit Effect_DeBuffExplosion Effect_Death_Brawler Effect_DeepImpact Effect_DeepImpact_Particle "
			+ "Effect_DelayStrike_Pow Effect_DelayStrike_Wave Effect_Destroy_Hit Effect_Earthquake Effect_Enemydash Effect_Eye Effect_FaceSlice Effect_Frozen Effect_Frozen_destroy "
			+ "Effect_Frozen_parts Effect_Ghost Effect_Glow_Pow Effect_Guilloutine Effect_Heal Effect_Heart Effect_House_destroy_smoke Effect_IceExplosion Effect_Ironfist "
			+ "Effect_Juggler Effect_LastHit Effect_LeafExplosion Effect_LeafStorm Effect_LightUp Effect_Lightning Effect_Object_Set Effect_Paradise Effect_PickBow "
			+ "Effect_PickUpWeapon Effect_Rib Effect_Shock Effect_Shrub_Obj Effect_SkillRecall Effect_Skull Effect_SlowAssult Effect_Smoke Effect_SwordHell "
			+ "Effect_Unarmedmaster Effect_Wind Effect_bow Effect_bow_hit Effect_hero_downsmoke Effect_weapon_light Effect_weapon_throw FirePillar Ghost GhostAura Split "
			+ "Effect_Fist_G Effect_Blood_Hero Effect_Blood Effect_LightningFist Effect_Fist_Tiger Effect_CapoeiraFist Effect_PowerSmash Effect_Fist_TheOne Effect_FireExplosion "
			+ "Effect_Fist Effect_Sword Effect_Staff Effect_Club Effect_LightSword Effect_Nunchaku Effect_Tiger Effect_Mantis Effect_Crane Effect_Drunken Effect_Eagle Effect_Capoeira").Split(' ');

		static Sprite[] Sprites(int count)
		{
			Sprite[] sprites = new Sprite[count];
			for (int i = 0; i < count; i++)
				sprites[i] = new Sprite();
			return sprites;
		}

		// A label showing that text, as the scene's Inspector sets it.
		static GameObject Label(SceneBuilder s, GameObject parent, string name, string text, params string[] components)
		{
			GameObject go = s.Child(parent, name, components.Append("UILabel").ToArray());
			go.GetComponent<UILabel>().text = text;
			return go;
		}

		// A part of the screen under its parent, held by the owner's field of that name (the object, or its component of that class).
		static GameObject Part(SceneBuilder s, Component owner, GameObject parent, string field, string component = null)
		{
			GameObject go = component == null ? s.Child(parent, field) : s.Child(parent, field, component);
			s.Set(owner, field, component == null ? go : s.Of(go, component));
			return go;
		}

		// A button (with its panel, which the tutorial raises) wired to its handler.
		static GameObject Button(SceneBuilder s, GameObject parent, string name, EventDelegate.Callback handler)
		{
			GameObject go = s.Child(parent, name, "UIPanel", "UIButton");
			go.GetComponent<UIButton>().onClick.Add(new EventDelegate(handler));
			return go;
		}

		// A button that shows the screen, as an NGUI button wired to its SetActive.
		static void Opener(SceneBuilder s, GameObject parent, string name, GameObject screen)
		{
			s.Child(parent, name, "UIButton").GetComponent<UIButton>().onClick.Add(new EventDelegate(() => screen.SetActive(true)));
		}

		// A list of players (DListViewController): a row for each, with its rank, name, level and score.
		static Component RankList(SceneBuilder s, GameObject parent)
		{
			Component list = s.Of(s.Child(parent, "m_RankList", "DListViewController"), "DListViewController");
			s.Set(list, "m_ItemPrefab", s.Template(list.gameObject, "m_ItemPrefab", "UIUserInfoPanel"));
			return list;
		}

		// A tab: a toggle of the screen's group whose onChange calls the screen's handler, as NGUI's Inspector wires it.
		static UIToggle Toggle(SceneBuilder s, GameObject parent, string name, Component target, string handler, int group)
		{
			UIToggle toggle = (UIToggle)s.Of(s.Child(parent, name, "UIToggle"), "UIToggle");
			toggle.group = group;
			toggle.onChange.Add(new EventDelegate((EventDelegate.Callback)Delegate.CreateDelegate(typeof(EventDelegate.Callback), target, handler)));
			return toggle;
		}

		// A fighter: the body's animator and sprite on a child named "Character", as Enemy and Hero look for it.
		static GameObject Fighter(SceneBuilder s, GameObject go, string tag)
		{
			go.tag = tag;
			GameObject body = s.Child(go, "Character", "UnityEngine.Animator", "UnityEngine.SpriteRenderer");
			if (tag == "Hero")
				s.Child(body, "EffectEvent", "EffectEventManager"); // the animation events of the hero's body
			return go;
		}

		public static void Build(string name)
		{
			if (!s_Table.TryGetValue(name, out Action<SceneBuilder> scene))
				throw new ArgumentException("no scene " + name);
			SceneBuilder builder = new SceneBuilder();
			scene(builder);
			builder.Finish();
		}
	}
}
