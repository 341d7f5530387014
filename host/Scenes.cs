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
				s.Child(root, "UILogin", "UILogin");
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
					s.Set("UIManager", popup, s.Of(s.Template(root, popup, "UI_Popup"), "UI_Popup"));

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

				GameObject stance = s.Template(root, "m_Lobby_Stance", "UI_FistStore");
				s.Set("UIManager", "m_Lobby_Stance", stance);
				s.Set("UI_FistStore", "m_SlotPrefab", s.Template(stance, "m_SlotPrefab", "UISlot"));
				GameObject rank = s.Child(root, "m_TotalRank", "UI_TotalRank");
				s.Set("UI_TotalRank", "m_RankInfos", s.Children(rank, "RankInfo", "UI_RankInfo", 3));
				GameObject friend = s.Template(root, "m_Lobby_Friend", "UIFriend");
				s.Set("UIManager", "m_Lobby_Friend", friend);
				s.Set("UIFriend", "m_ItemPrefab", s.Template(friend, "m_ItemPrefab", "UIUserInfoPanel", "UIFriendButtonControl"));
				GameObject mission = s.Template(root, "m_Mission", "UI_Mission");
				s.Set("UI_Mission", "m_Item", s.Template(mission, "m_Item", "UI_MissionInfo"));
				GameObject books = s.Template(root, "BookList", "UI_ShopItem_BookList");
				s.Set("UI_ShopItem_BookList", "m_Item", s.Template(books, "m_Item", "UI_ShopItem_SelectAritifact"));
				GameObject cash = s.Template(root, "m_CashStore", "UICashShop");
				s.Set("UICashShop", "m_Template", s.Template(cash, "m_Template", "UICashShopUnit"));
				s.Template(root, "StoreItem", "StoreItem");
				s.Set("UIManager", "m_UIResult", s.Template(root, "m_UIResult", "UIPanel_ResultControl"));
				s.Set("UIManager", "m_Complete", s.Template(root, "m_Complete", "UI_Complete", "UIPanel", "UIButton"));
				s.Set("UIManager", "m_EnemyPanelPrefab", s.Prefab("EnemyPanel", "UIPanel", "UIEnemyPanel"));
				s.Set("UIMainLobbyBG", "m_StaminasSprite", s.Children(lobby, "Stamina", "UISprite", 5));
				GameObject attend = s.Template(root, "m_AttendCheck", "UIAttendCheck");
				s.Set("UIAttendCheck", "m_Slots", s.Children(attend, "Day", "UIAttendReward", 7));
				foreach (string pool in new[] { "Character", "Weapon", "Effect", "Item" })
					s.Child(root, pool + "Pool", "PathologicalGames.SpawnPool");
				// The tutorial: its 14 effects, its reward popup, and the lobby buttons its steps raise (a panel with its button)
				GameObject tutorial = s.Get("TutorialUICustom").gameObject;
				s.Set("TutorialUICustom", "m_Tutorial_Effect", Enumerable.Range(0, 14).Select(i => s.Template(tutorial, "m_Tutorial_Effect" + i)).ToArray());
				s.Set("TutorialUICustom", "m_Tutorial_Reward", s.Template(tutorial, "m_Tutorial_Reward", "UI_Tutorial_Reward"));
				GameObject speech = s.Child(tutorial, "m_Tutorial_Char");
				s.Set("TutorialUICustom", "m_Tutorial_Char", speech);
				s.Set("TutorialUICustom", "m_Tutorial_Label", s.Of(s.Child(speech, "m_Tutorial_Label", "UILabel"), "UILabel")); // the text shows with its speaker
				GameObject stanceBtn = s.Child(lobby, "StanceBtn", "UIPanel", "UIButton");
				((UIButton)s.Of(stanceBtn, "UIButton")).onClick.Add(new EventDelegate(() => UI_OPMainLobby_Character.Instance.OnClickStance()));
				s.Set("TutorialUICustom", "m_Tutorial_Stance_Obj", new[] { stanceBtn });
				s.Set("TutorialUICustom", "m_Tutorial_InGame_Obj", new[] { "InGame0", "StageBtn", "WorldMapStage", "ShopItem", "ShopBuyBtn", "InGame5", "InGame6", "InGame7" }.Select(n => s.Child(lobby, n, "UIPanel", "UIButton")).ToArray());
				foreach (string button in new[] { "m_Tutorial_UIItemInfo_Btn", "m_Tutorial_EntOK_Btn" })
					s.Set("TutorialUICustom", button, s.Child(tutorial, button, "UIPanel", "UIButton"));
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

				GameObject controller = s.Root("UIInGameController", "UIInGameController");
				GameObject ui = s.Child(controller, "m_InGameUI");
				s.Set("UIInGameController", "m_InGameUI", ui);
				s.Set("UIInGameController", "m_InGameTutorialObjs", s.Children(ui, "Tutorial", "UnityEngine.Transform", 3)); // TutorialUICustom's in-game steps 5 to 7
				foreach (string part in new[] { "UIHUD", "UIUnitController", "UIGuide", "UIGuide_Smash", "UITheOne", "UIFatality", "UIFlyIn", "UIScore", "UIHUD_RankScore",
					"UIHUD_Star", "UIInGameStyleRoulette", "UIInGame_SlotManager", "UIEffect", "UI_InGame_Pause" })
					s.Child(ui, part, part);
				GameObject fever = s.Child(s.Child(s.Get("UIHUD").gameObject, "FeverGroup"), "FeverFrame");
				s.Set("UIHUD", "m_FeverBar", s.Of(s.Child(fever, "m_FeverBar", "UISprite"), "UISprite")); // UIHUD shows the group in survival
				s.Set("UIInGameController", "m_AniController", s.Of(s.Child(controller, "m_AniController", "CharAnimationLobby"), "CharAnimationLobby"));

				GameObject enemy = Fighter(s, s.Prefab("Enemy", "Enemy", "CharAnimationController", "UnityEngine.CircleCollider2D", "UnityEngine.Rigidbody2D"), "Enemy");
				s.Set(s.Of(enemy, "Enemy"), "m_Boss_Cannon_Weapon", s.Of(s.Child(enemy, "m_Boss_Cannon_Weapon", "InGameBoss_Hand"), "InGameBoss_Hand"));
				s.Set("StreamManager", "m_EnemyPrefab", enemy);
				GameObject boss = Fighter(s, s.Prefab("Boss_Raid", "Enemy", "CharAnimationController", "UnityEngine.Rigidbody2D"), "Enemy");
				s.Set("StreamManager", "m_Boss_RaidPrefab", boss);
				s.Set("StreamManager", "m_BallObject", s.Prefab("Ball", "Ball", "UnityEngine.Rigidbody2D", "UnityEngine.SpriteRenderer"));
				GameObject weapon = s.Prefab("Weapon", "Weapon", "UnityEngine.Rigidbody2D");
				s.Child(weapon, "Sprite", "UnityEngine.SpriteRenderer");
				foreach (string sprites in new[] { "m_Swords", "m_Staffs", "m_Clubs", "m_LightSword", "m_Nunchaku", "m_Bows" })
					s.Set(s.Of(weapon, "Weapon"), sprites, Sprites(4));
				s.Set("GameManager", "m_WeaponObject", weapon);
				GameObject hat = s.Prefab("Hat", "Hat");
				s.Child(hat, "Sprite", "UnityEngine.SpriteRenderer");
				s.Set("GameManager", "m_HatObject", hat);
				List<GameObject> effects = new List<GameObject>();
				foreach (string effect in s_Effects)
					effects.Add(s.Prefab(effect, "UnityEngine.Animation", "UnityEngine.ParticleSystem", effect == "Ghost" || effect == "GhostAura" || effect == "Split" ? effect : "UnityEngine.Transform"));
				s.Set("EffectManager", "m_EffectPrefebs", effects.ToArray());
				foreach (GameObject fighter in new[] { enemy, boss })
					s.Set(s.Of(fighter, "Enemy"), "m_AniController", s.Of(fighter, "CharAnimationController"));
				foreach (string drops in new[] { "m_DropObject_Ground_Public", "m_DropObject_Map1", "m_DropObject_Map2", "m_DropObject_Map3", "m_DropObject_Map4", "m_DropObject_Map5", "m_DropObject_Map6", "m_DropObject_Map7" })
				{
					GameObject drop = s.Prefab(drops, "DropObject_List");
					s.Set(s.Of(drop, "DropObject_List"), "m_Style", Enum.ToObject(SceneBuilder.FindType("DropObject_List+eType"), 1)); // DropObj
					s.Set("DropObjManager", drops, new[] { drop });
				}
				s.Set("UIGuide", "m_Heal", s.Child(s.Get("UIGuide").gameObject, "m_Heal", "UnityEngine.Animation", "UnityEngine.SpriteRenderer"));
				GameObject slots = s.Get("UIInGame_SlotManager").gameObject;
				foreach (string kind in new[] { "Mystique", "Artifact" })
					s.Set("UIInGame_SlotManager", "m_" + kind + "_Slot", new[] { 0, 1, 2 }.Select(i => s.Child(slots, kind + i, "UIInGame_SlotItem_" + kind)).ToArray());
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
