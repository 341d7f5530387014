/*
 * Holds the player's account, currencies, stamina, owned items, stage progress and options in one
 * lazily created instance. It saves that state through Util.Save and reloads it through Util.Load
 * under a name built from the account. Nested classes turn server records (ServerItemInfo,
 * ClearedStageInfo, FriendInfo and others) into local records. Most server-facing methods follow
 * one path: show a wait message, issue a ServerManager.Network request, on success replace a local
 * list with a Sync method, then hand the packet to CommonPacketHandler, which copies shared fields
 * by reflection and calls the caller's OnResult. When the login type is not Online, methods either
 * build results locally or register an offline callback first, and offline plays pile up in
 * OfflineStock and m_FailStages until Login uploads them.
 */
using UnityEngine;
using System;
using System.Collections.Generic;
using System.Reflection;

/// <summary>
/// Reached through Instance; members below read and write the one shared object directly, and most
/// state-changing methods save it right after the change.
/// </summary>
public class PlayerInfo
{
    /// <summary>
    /// Stored as an int in m_LoginType and compared as an int by IsGuest, IsOffLine and IsOnLine.
    /// LoginSync turns a Guest into Offline after its first local login.
    /// </summary>
    public enum eLoginType
    {
        Guest,
        Offline,
        Online,
    }

    /// <summary>
    /// Callback for every server request in this class. CommonPacketHandler passes success as
    /// p.ERROR == 0. Offline and guest paths often call it with a null packet and true, so handlers
    /// must accept p == null.
    /// </summary>
    public delegate void OnResult(HttpNetwork.Packet p, bool success);
    /// <summary>
    /// Each value maps to exactly one m_Tutorial_* flag in Check_Tutorial.
    /// </summary>
    public enum eTutorialStep
    {
        Brawler,
        Mystique,
        Artifact,
        Suvival,
        TheOne,
        SmashRound,
        Angel,
    }

    /// <summary>
    /// One owned item instance. id is the per-instance number stored in the equip lists and
    /// compared by IsHaveItem, itemIndex is the table key string, and level is the enchant level.
    /// </summary>
    public class ItemUserInfo
    {
        public int id;             //고유 id 
        public int level;
        public string itemIndex;
        /// <summary>
        /// True from level 8 upward; UpgradeArtifact checks it after an upgrade to report an
        /// EnchantFull mission.
        /// </summary>
        public bool IsFullEnchant { get { return (level >= 8); } }

        /// <summary>
        /// Takes id from the shared uniqueSkillIndex counter by post-increment, so a counter of 4
        /// gives id 4 and leaves 5, and starts the item at level 1.
        /// </summary>
        public ItemUserInfo(eItemType type, string index)
        {
            id = Instance.uniqueSkillIndex++;
            level = 1;

            itemIndex = index;
        }
        public ItemUserInfo(int uid, string index, int ilevel)
        {
            id = uid;
            level = ilevel;
            itemIndex = index;
        }
        /// <summary>
        /// Maps the server's short field names: i to id, l to level, o to itemIndex.
        /// </summary>
        public ItemUserInfo(CustomNetwork.ServerItemInfo info)
        {
            id = info.i;
            level = info.l;
            itemIndex = info.o;
        }

        public ItemUserInfo() { }
    }
    /// <summary>
    /// Value type holding the combat and reward modifiers, so assigning it (as
    /// CalculateCharacterStat does) copies every field.
    /// </summary>
    public struct StatInfo
    {
        public float m_fLife;//생명력. 체력. 한대 맞으면 HP 줄고 0되면 게임오버
        public float m_fDef;//방어력. 공격받을때 이기능이 있으면 데미지를 일정비율로 적게 받는다.
        public float m_fDodge;//회피력, 맞을때 이기능이 있으면 매번 방어력과 회피력을 능력치를 비교해서 데미지 80%가 먹히는지 받는지 결정함
        public float m_fPointFactor;//점수 획득량 배수 처음엔 1배에서 게임 보조능력으로 점수를 더 많이 얻게 되면서 1.x배가 된다
        public float m_fMoneyFactor;//마찬가지로 돈 획득량 배수
        public float m_fExpFactor;//마찬가지로 경험치 획득 배수
        public float m_fHealFactor; // 적에게 주는 자힐 추가 배수
        public float m_fTimeFactor; // 제어시간
        public float m_fWeaponUsePoint; // 무기 사용 시 추가 점수
        public float m_fMystiqueHeal; // 신비 영혼스킬중 힐 관련 배수
        public float m_fFreeheatPointFactor; // 1자힐에 대한 연타 점수
        public float m_fBallUsePoint;    //구슬으로 기술 발동 점수
        public float m_fTheOneGageFactor;    //더원(궁극기)기 스킬발동에 필요한 60% -> 30%로 변경하는 기능 ( 실제 더원 사용 퍼센트는 변하지 않는다
        public float m_fFistPoint;        //맨손 데미지 증가로 점수획득 증가 %로 점수 추가 0 == 증가 없음
        public float m_fGreyPointFactor;    //나머지 퍼센트 점수 추가 %
        public float m_fGreyMoneyFactor;    //나머지 퍼센트 머니 추가 %
        public float m_fMissDelay; // 퍼펙트샷 미스 딜레이 감소

        /// <summary>
        /// Restores neutral values: multiplying factors go to 1 so they leave rewards and timers
        /// unchanged, and additive bonuses go to 0.
        /// </summary>
        public void Reset()
        {
            m_fLife = 0;
            m_fDef = 0;
            m_fDodge = 0;
            m_fPointFactor = 1;
            m_fMoneyFactor = 1;
            m_fExpFactor = 1;
            m_fHealFactor = 1;
            m_fTimeFactor = 1;
            m_fWeaponUsePoint = 0;
            m_fMystiqueHeal = 0;
            m_fFreeheatPointFactor = 0.0f;
            m_fBallUsePoint = 0.0f;
            m_fTheOneGageFactor = 1f;
            m_fFistPoint = 0f;
            m_fGreyPointFactor = 0f;
            m_fGreyMoneyFactor = 0f;
            m_fMissDelay = 0;
        }
    }

    /// <summary>
    /// Local copy of a server mission record; missionID is the mission number, missionOriginalID
    /// the item id, isClear the server's clear value.
    /// </summary>
    public class MissionInfo
    {
        public int missionID;
        public int missionOriginalID;
        public int isClear;

        public MissionInfo(CustomNetwork.MissionInfo info)
        {
            missionID = info.m;       //실재 내depth 
            missionOriginalID = info.i;        //원본 아이템아이디
            isClear = info.c;
        }
        public MissionInfo() { }
    }

    /// <summary>
    /// Progress on one stage. For hard stages stageID is offset by Config.m_Stages.Count, so with
    /// 30 normal stages hard stage 3 is stored as 33.
    /// </summary>
    public class ClearStageInfo
    {
        public int stageID;
        public int isClear; // 클리어 레벨.
        public int clearCount; // 클리어 횟수.
        public int bestScore;
        public int isPerfect;
        public int failCount;

        /// <summary>
        /// The server record carries no fail count, so it starts at 0; fail counts are added only
        /// while building the offline upload in Login.
        /// </summary>
        public ClearStageInfo(CustomNetwork.ClearedStageInfo info)
        {
            stageID = info.i;
            isClear = info.c;
            clearCount = info.cc;
            bestScore = info.s;
            isPerfect = info.p;
            failCount = 0;
        }

        /// <summary>
        /// Used by Login to report a stage that was only ever failed offline, with all clear values
        /// at zero.
        /// </summary>
        public ClearStageInfo(int id, int fail)
        {
            stageID = id;
            isClear = 0;
            clearCount = 0;
            bestScore = 0;
            isPerfect = 0;
            failCount = fail;
        }

        public ClearStageInfo() { }
    }

    /// <summary>
    /// Copy of one server notice with its title, link and creation time.
    /// </summary>
    public class NoticeInfo
    {
        public string title;
        public string url;
        public DateTime createDate;
        public NoticeInfo(CustomNetwork.NOTICEInfo info) 
        {
            title = info.title;
            url = info.url;
            createDate = info.createDate;
        }
        public NoticeInfo() { }
    }

    /// <summary>
    /// Entry shown in ranking and friend lists. Ranking entries fill only rank, id, name, score,
    /// level and stance; friend entries also fill times and equipped lists.
    /// </summary>
    public class UserSimpleInfo
    {
        public int m_iRank;
        public int m_iUserID;
        public string m_NickName;
        public int m_iScore;
        public int m_ilevel;
        public string m_AccessTime;
        public DateTime m_PresentDate;
        public DateTime m_PlayDate;
        public ItemUserInfo m_StanceInfo;

        public List<ItemUserInfo> m_MystiqueInfos=new List<ItemUserInfo>();
        public List<ItemUserInfo> m_ArtifactInfos=new List<ItemUserInfo>();

        /// <summary>
        /// The mystique and artifact lists stay empty for ranking entries because the rank record
        /// carries only the character.
        /// </summary>
        public UserSimpleInfo(CustomNetwork.RankInfo info)
        {
            m_iRank = info.rank;
            m_iUserID = info.userID;
            m_NickName = info.nickname;
            m_iScore = info.score;
            m_ilevel = info.level;

            m_StanceInfo = new ItemUserInfo(info.character);
        }
        public UserSimpleInfo(CustomNetwork.FriendInfo info)
        {
            Set(info);
        }

        /// <summary>
        /// Also called by EnterGame to refresh an existing friend entry in place. Server times
        /// arrive as seconds ago and are turned into absolute times by subtracting from now; a
        /// recentMessageDateTime of 3600 gives one hour before now.
        /// </summary>
        public void Set(CustomNetwork.FriendInfo info)
        {
            m_iUserID = info.userID;
            m_NickName = info.nickname;
            m_iScore = info.score;
            m_ilevel = info.level;
            m_AccessTime = Util.ToRemainTimeString(info.loginDateTime);
            m_PresentDate = DateTime.Now.AddSeconds(-info.recentMessageDateTime);
            // A play time of 0 means none is recorded, so the play date is put 12 hours back
            // instead of at the present moment.
            if (info.playDateTime == 0)
                m_PlayDate = DateTime.Now.AddHours(-12);
            else
                m_PlayDate = DateTime.Now.AddSeconds(-info.playDateTime);
            // Null sub-records leave the previous values in place, so refreshing an existing entry
            // keeps its old stance and lists when the packet omits them.
            if (info.character != null)
                m_StanceInfo = new ItemUserInfo(info.character);
            if (info.skills != null)
            {
                // Cleared only when a new list arrives, so the list is replaced rather than
                // appended to.
                m_MystiqueInfos.Clear();

                //각본체별 장착 무기스킬 정보 및 사용량
                foreach (var item in info.skills)
                {
                    m_MystiqueInfos.Add(new ItemUserInfo(item));
                }
            }
            if (info.treasures != null)
            {
                m_ArtifactInfos.Clear();

                //각본체별 장착 아티팩트 정보 및 사용량
                foreach (var item in info.treasures)
                {
                    m_ArtifactInfos.Add(new ItemUserInfo(item));
                }
            }
        }
    }

    /// <summary>
    /// One stack of a consumable booster, keyed by instantItemID with amount as its count.
    /// </summary>
    public class BoosterItemInfo
    {
        public int instantItemID;
        public int randomItemID;
        public int amount;

        public BoosterItemInfo(CustomNetwork.BoosterItemInfo info)
        {
            instantItemID = info.instantItemID;
            randomItemID = info.randomItemID;
            amount = info.amount;
        }

        /// <summary>
        /// Local stack with no random item, created by AddBoosterItem when no stack for the id
        /// exists yet.
        /// </summary>
        public BoosterItemInfo(int id, int count)
        {
            instantItemID = id;
            randomItemID = 0;
            amount = count;
        }

        public BoosterItemInfo() { }
    }

    /// <summary>
    /// Totals from games played while offline. Each total is kept as an encrypted string through
    /// PlayerInfo's AES helpers; Login sends them to the server and ClearOfflineStock resets them
    /// after LoginSync.
    /// </summary>
    public class OfflineStock
    {
        /// <summary>
        /// Gates both the upload in Login and the reset in ClearOfflineStock; set by EnterGame and
        /// ProcessOfflineResult when offline play happens.
        /// </summary>
        public bool bHaveStock;

        /// <summary>
        /// Ciphertext backing fields; a null or empty string reads back as 0 through
        /// GetEncryptionValue.
        /// </summary>
        string playCount;
        string money;
        string cash;
        string exp;
        string usingStamina;

        public OfflineStock() { }

        /// <summary>
        /// Writing 0 through the properties stores the encrypted form of "0" rather than an empty
        /// string.
        /// </summary>
        public void Clear()
        {
            bHaveStock = false;
            PlayCount = 0;
            Money = 0;
            Cash = 0;
            Exp = 0;
            UsingStamina = 0;
        }

        /// <summary>
        /// Each get decrypts and parses and each set encrypts, so PlayCount++ is a full round trip:
        /// reading 2 stores the ciphertext of "3".
        /// </summary>
        public int PlayCount
        {
            get { return PlayerInfo.Instance.GetEncryptionValue(playCount); }
            set { playCount = PlayerInfo.Instance.SetEncryptionValue(value); }
        }
        public int Money
        {
            get { return PlayerInfo.Instance.GetEncryptionValue(money); }
            set { money = PlayerInfo.Instance.SetEncryptionValue(value); }
        }
        public int Cash
        {
            get { return PlayerInfo.Instance.GetEncryptionValue(cash); }
            set { cash = PlayerInfo.Instance.SetEncryptionValue(value); }
        }
        public int Exp
        {
            get { return PlayerInfo.Instance.GetEncryptionValue(exp); }
            set { exp = PlayerInfo.Instance.SetEncryptionValue(value); }
        }
        public int UsingStamina
        {
            get { return PlayerInfo.Instance.GetEncryptionValue(usingStamina); }
            set { usingStamina = PlayerInfo.Instance.SetEncryptionValue(value); }
        }
    }

    //server return를 받는 위치
    //로그인 할때 부터 유저 데이타를 가슴에 간직한다

    //========= db에 저장되는 값들===================================

    //player
    public int m_PlayerID = -1;   //db에서 사용되는 플레이어고유번호
    /// <summary>
    /// Set by LoginSync from the login call and cleared by Reset.
    /// </summary>
    public string m_LoginID = string.Empty;
    public string m_LoginPW = string.Empty;

    /// <summary>
    /// Backing field for Instance; assigned before Init runs so the load in Init fills this same
    /// object.
    /// </summary>
    private static PlayerInfo _Instance;

    /// <summary>
    /// Set when Login builds the guest start packet locally.
    /// </summary>
    public bool m_bGusestStart = false;
    /// <summary>
    /// Raw login flag; m_bIsLogined also reports true for guests whatever this holds.
    /// </summary>
    private bool _bIsLogined = false;
    public bool m_bGPGLogin = false;
    public bool m_bFBLogin = false;
    [DoNotSerialize]
    public bool m_bShowNotice;
    [DoNotSerialize]
    public bool m_bShowSpecial = true;
    [DoNotSerialize]
    public bool m_bShowDailyEvent = true;
    /// <summary>
    /// Experience within the current level; AddExp subtracts the level threshold when it levels up.
    /// </summary>
    public int m_Exp;
    public long m_Money;
    public long m_Cash;
    public int m_lotteryPoint;
    public int m_lotteryHighCoupon;
    public int m_lotteryCoupon;
    public int m_BuyID;
    /// <summary>
    /// Tutorial progress from the server; SendCheck_Tutorial acts only when it is 3 or 4, and Login
    /// includes it in the offline upload.
    /// </summary>
    public int m_TutorialState;
    public int m_MesssageCount;

    /// <summary>
    /// Set by Check_Tutorial; SendCheck_Tutorial reads them to decide tutorial rewards.
    /// </summary>
    public bool m_Tutorial_Brawler = false;
    public bool m_Tutorial_Mystique = false;
    public bool m_Tutorial_Artifact = false;
    public bool m_Tutorial_Suvival = false;
    public bool m_Tutorial_TheOne = false;
    public bool m_Tutorial_SmashRound = false;
    public bool m_Tutorial_Angel = false;

    public string m_SpecialItemRemainTime;
    public string m_DailyEventRemainTime;
    public string m_SkipNoticRemainTime;
    /// <summary>
    /// Refreshed by LoginSync and by any packet with a vipRemainSeconds field.
    /// </summary>
    public int m_iVipRemainSeconds = 0;
    #region Development_Optimazation    
    [DoNotSerialize]
    public int m_idevelopment;
    #endregion

    /// <summary>
    /// LevelUp reads GameInfo.m_LevelTable at m_Level - 2 after incrementing, which is the row of
    /// the level just left.
    /// </summary>
    public int m_Level = 1;
    public string m_Nickname = "test";
    /// <summary>
    /// Current stamina; AddStamina and server packets can set it above m_StaminaMax, and
    /// UpdateStamina regenerates only while it is below the max.
    /// </summary>
    public int m_Stamina = 3;
    public int m_StaminaMax = 5;
    public int m_LastStage = -1;

    /// <summary>
    /// Encrypted offline totals; see OfflineStock.
    /// </summary>
    public OfflineStock m_OfflineStock = new OfflineStock();
    /// <summary>
    /// Filled by the offline callbacks in BuyStance, BuyMysticque and UpgradeStance, and cleared by
    /// Reset.
    /// </summary>
    public List<HttpNetwork.Packet> m_OfflinePackets = new List<HttpNetwork.Packet>();

    /// <summary>
    /// Anchor of stamina regeneration. UpdateStamina advances it by whole cycles only, so seconds
    /// already spent toward the next unit are kept.
    /// </summary>
    public DateTime m_StaminaGenTime = DateTime.Now; // 마지막으로 하트가 생성된 시간.

    /// <summary>
    /// Rebuilt by CalculateCharacterStat; DefenseRate and MissDelay read it.
    /// </summary>
    [DoNotSerialize]
    public StatInfo m_Stat = new StatInfo();//장착된 무기 아티팩트,유산에 의해 최종결정된 플레이어 능력치
    [DoNotSerialize]
    public StatInfo m_BackupStat = new StatInfo();//장착된 무기 아티팩트,유산에 의해 최종결정된 플레이어 능력치

    /// <summary>
    /// Unlocked slot counts, raised by one on each successful slot purchase.
    /// </summary>
    public int m_MystiqueSlot = 1;
    public int m_ArtifactSlot = 1;
    /// <summary>
    /// Artifact inventory size, taken from treasureInventory in LoginSync.
    /// </summary>
    public int m_ArtifactInvenMax = 10;

/// <summary>
/// When true, IsClearedStage reports every stage as cleared.
/// </summary>
[DoNotSerialize]
    public bool cheat = false;

    //유닛 슬롯 정보    
    //캐릭터 정보 저장하는 클래스
    public List<ItemUserInfo> m_StanceInfos = new List<ItemUserInfo>();
    /// <summary>
    /// Owned items; the Sync*Info methods replace these lists as a whole with the server's list.
    /// </summary>
    public List<ItemUserInfo> m_MystiqueInfos = new List<ItemUserInfo>();
    public List<ItemUserInfo> m_ArtifactInfos = new List<ItemUserInfo>();//장착 아이템 리스트 유저 아이템 리스트 인벤토리

    //레이드보드를 위한 정보 이게 점수로 쓰이는 값
    [DoNotSerialize]
    public List<int> m_LeaderboardScores = new List<int>();
    //레이드보드를 위한 등수 정보(이건 서버에서 받는 값이다)
    [DoNotSerialize]
    public List<string> m_LeaderboardRanks = new List<string>();

    [DoNotSerialize]
    public int m_NoticeTexVer = 0;
    [DoNotSerialize]
    public string m_NoticeText = string.Empty;
    [DoNotSerialize]
    public string m_NoticeLinkUrl = string.Empty;
    [DoNotSerialize]
    public string m_NoticeTexUrl = string.Empty;

    /// <summary>
    /// Next local item id, post-incremented by NewItem and the two-argument ItemUserInfo
    /// constructor. The guest login sets it to 4 because its three starting items use ids 1 to 3.
    /// </summary>
    public int uniqueSkillIndex = 0;

    /// <summary>
    /// Local mission values by mission number; SyncMissionInfo removes keys the server no longer
    /// lists.
    /// </summary>
    public Dictionary<int, int> m_MissionInfos = new Dictionary<int, int>();

    public List<NoticeInfo> m_NoticeInfos = new List<NoticeInfo>();

    /// <summary>
    /// itemIndex of the equipped stance and key into ItemManager.m_Stances; the default "1" matches
    /// the guest starting character's o value.
    /// </summary>
    public string m_EquipedStance = "1";
    /// <summary>
    /// Equipped item instance ids; the matching *Slot list holds zero-based slot numbers at the
    /// same positions, so position n in both lists describes one equipped item.
    /// </summary>
    public List<int> m_EquipedMystiques = new List<int>();
    public List<int> m_EquipedArtifacts = new List<int>();
    public List<int> m_EquipedMystiquesSlot = new List<int>();
    public List<int> m_EquipedArtifactsSlot = new List<int>();

    //저장되는 옵션
    public bool isBGSoundOn = true;
    public bool isEffectSoundOn = true;
    public bool isRecordGameOn = true;
    public bool isStaminaLacalPushOn;
    public long m_iVibrateValue = 20;

    /// <summary>
    /// Turned on by an owned ad-free product at login or purchase; nothing in this class turns it
    /// off.
    /// </summary>
    [DoNotSerialize]
    public bool isAdFree = false;
    /// <summary>
    /// Lets CanEnter and ConsumeStamina proceed at zero stamina without spending any.
    /// </summary>
    [DoNotSerialize]
    public bool isStaminaFree = false;
    /// <summary>
    /// One-based index of the last stage marked per difficulty, set by AddClearedStage on a first
    /// clear and by EnterGame at game start.
    /// </summary>
    public int m_iMarkedStageIndex_Nomal = 0;
    public int m_iMarkedStageIndex_Hard = 0;
    /// <summary>
    /// Only reset here, to 0 by Reset.
    /// </summary>
    public int m_iUnlockStage = 0;
    /// <summary>
    /// Stage number (wave + 1) to number of offline losses; merged into the uploaded stage list by
    /// Login and cleared by ClearOfflineStock.
    /// </summary>
    public Dictionary<int, int> m_FailStages = new Dictionary<int, int>();
    /// <summary>
    /// Normal list holds ids 1 to Config.m_Stages.Count; the hard list holds ids above that, offset
    /// by the normal stage count.
    /// </summary>
    public List<ClearStageInfo> m_ClearedStages_Nomal = new List<ClearStageInfo>();
    public List<ClearStageInfo> m_ClearedStages_Hard = new List<ClearStageInfo>();
    /// <summary>
    /// Points at one of the two lists above. AddClearedStage, LoginSync and SyncClearedStageInfo
    /// choose it; it stays null until one of them runs, and IsClearedStage, IsNextOpenStage and
    /// GetStarCount read it without a null check.
    /// </summary>
    public List<ClearStageInfo> m_ClearedStages;
    
    //boost 아이템 정보
    public List<BoosterItemInfo> m_BoosterItemInventory = new List<BoosterItemInfo>();

    //업적 정보.
    public Dictionary<string, int> m_AchievementInfos = new Dictionary<string, int>();

#region malicious code
    /// <summary>
    /// Token from a successful GameStart, sent with GameResult and ContinueGame and set back to 0
    /// after a successful result.
    /// </summary>
    [DoNotSerialize]
    private int m_PlayCode;
    /// <summary>
    /// Friend chosen to play with; its user id goes to GameStart (0 when null) and it is cleared
    /// after a successful result.
    /// </summary>
    [DoNotSerialize]
    public UserSimpleInfo m_PlayFriend;
    /// <summary>
    /// IsHardSuvival treats grade 5 or lower as hard survival.
    /// </summary>
    [DoNotSerialize]
    public int m_LeagueGrade;
    public int m_LeagueRank;
    [DoNotSerialize]
    public int m_AttendCount;
    [DoNotSerialize]
    public int m_AttendRemainDays;
    [DoNotSerialize]
    public bool m_Attend;
#endregion

    /// <summary>
    /// Holds login missions when MissionManager does not exist yet at login time.
    /// </summary>
    [DoNotSerialize]
    public CustomNetwork.MissionInfo[] m_MissionPackets;

#region social
    /// <summary>
    /// Rebuilt in place by BuildFriendList from FriendList, FriendSuggest and FriendFind replies.
    /// </summary>
    [DoNotSerialize]
    public List<UserSimpleInfo> m_FriendInfos = new List<UserSimpleInfo>();
    [DoNotSerialize]
    public List<UserSimpleInfo> m_FriendRequestInfos = new List<UserSimpleInfo>();
    [DoNotSerialize]
    public List<UserSimpleInfo> m_FriendFindInfos = new List<UserSimpleInfo>();
    [DoNotSerialize]
    public List<UserSimpleInfo> m_RankingList = new List<UserSimpleInfo>();
    [DoNotSerialize]
    public int m_messageCount;
    [DoNotSerialize]
    public int m_friendRequestCount;
#endregion

    /// <summary>
    /// eLoginType stored as an int; LoginSync changes Guest to Offline.
    /// </summary>
    [DoNotSerialize]
    public int m_LoginType = (int)eLoginType.Online;
    
    [DoNotSerialize]
    public bool m_DaliyEventActive = false;
    [DoNotSerialize]
    public string m_ApplicationOpenURL = string.Empty;

    //Serialize
    private string SerializeKey = "YOUR_SERIALIZE_KEY";
    /// <summary>
    /// Key and IV used by the AES helpers below. Every encrypted OfflineStock value depends on
    /// them, so changing either means stored values no longer decrypt to their numbers.
    /// </summary>
    private string SerializeIV = "YOUR_SERIALIZE_IV";
    /// <summary>
    /// RC4 variant that uses only SerializeKey.
    /// </summary>
    public string SerializeWithPlayCodeRC4(string t) {return RC4Crypt.EncryptRC4(SerializeKey, t); }
    
    /// <summary>
    /// Uses only the fixed key and IV; m_PlayCode is not involved.
    /// </summary>
    private string SerializeWithPlayCode(string t) {return AES.EncryptRJ256(SerializeKey, SerializeIV, t); }
    private string DeserializeWithPlayCode(string t) {return AES.DecryptRJ256(SerializeKey, SerializeIV, t); }

    /// <summary>
    /// Empty or null strings read as 0; anything else is decrypted and parsed, so a string that
    /// does not decrypt to a whole number makes int.Parse throw.
    /// </summary>
    public int GetEncryptionValue(string value)
    {
        return (string.IsNullOrEmpty(value) ? 0 : int.Parse(Instance.DeserializeWithPlayCode(value)));
    }

    /// <summary>
    /// Encrypts the decimal text of the number.
    /// </summary>
    public string SetEncryptionValue(int iValue)
    {
        return SerializeWithPlayCode(iValue.ToString());
    }

    /// <summary>
    /// Decrypt, add, re-encrypt: a value holding 10 with iAdd 5 returns the ciphertext of "15".
    /// </summary>
    public string AddEncryptionValue(string value, int iAdd)
    {
        int oldValue = GetEncryptionValue(value);
        oldValue += iAdd;
        return SetEncryptionValue(oldValue);
    }

    /// <summary>
    /// Called at the end of LoginSync once the server has the uploaded totals; it writes to disk
    /// only when stock exists, so logins with no offline play do not save here.
    /// </summary>
    public void ClearOfflineStock()
    {
        if (m_OfflineStock.bHaveStock)
        {
            m_OfflineStock.Clear();
            m_FailStages.Clear();
            Save();
        }
    }

    /// <summary>
    /// Save name is built from the current ClientDataSave account, so each account keeps its own
    /// file.
    /// </summary>
    public static string playerInfoSaveName
    {
        get { return ClientDataSave.Account + "_playerInfo_"; }
    }


    /// <summary>
    /// Creates the object on first access and then runs Init, which loads saved data into it; any
    /// member reached through Instance therefore sees loaded state.
    /// </summary>
    public static PlayerInfo Instance
    {
        get
        {
            if (_Instance == null)
            {
                _Instance = new PlayerInfo();
                _Instance.Init();
            }
            return _Instance;
        }
    }

    /// <summary>
    /// Writes the whole instance under playerInfoSaveName.
    /// </summary>
    public static void Save()
    {
        Util.Save<PlayerInfo>(Instance, playerInfoSaveName);
    }
    /// <summary>
    /// true loads saved data into the existing instance, false saves it. Most mutators below call
    /// it with false right after a change so the file tracks memory.
    /// </summary>
    public static void SyncPlayerInfo(bool load)
    {
        if (load)
        {
            Util.Load<PlayerInfo>(playerInfoSaveName, _Instance);
        }
        else
        {
            PlayerInfo.Save();
        }
    }

    /// <summary>
    /// Clears identity, stage markers, nickname, achievements, missions and offline data, and
    /// resets the tutorial UI and server base URL. Currency, owned items and cleared stage lists
    /// are not touched, and nothing is saved here.
    /// </summary>
    public void Reset()
    {
        m_PlayerID = -1;
        m_LoginID = string.Empty;
        m_LoginPW = string.Empty;
        m_bIsLogined = false;
        m_bGPGLogin = false;
        m_bFBLogin = false;

        m_iMarkedStageIndex_Nomal = 0;
        m_iMarkedStageIndex_Hard = 0;
        m_iUnlockStage = 0;

        m_Nickname = string.Empty;

        m_AchievementInfos.Clear();

        m_MissionInfos.Clear();

        TutorialUICustom.Instance.ReSetStart();

        m_OfflineStock.Clear();
        m_OfflinePackets.Clear();

        ServerManager.ResetBaseUrl();
    }

    [DoNotSerialize]
    public bool m_bIsLogined
    {
        get { return _bIsLogined || IsGuest; }
        set { _bIsLogined = value; }
    }

    /// <summary>
    /// True only in survival mode with league grade 5 or lower.
    /// </summary>
    public bool IsHardSuvival
    {
        get { return (m_LeagueGrade <= 5 && GameMode.IsSuvival); }
    }

    /// <summary>
    /// Multiplier for incoming damage, floored at 0.1: m_fDef 0.25 gives 0.75, and m_fDef 1.2 gives
    /// 0.1 rather than a negative value.
    /// </summary>
    public float DefenseRate
    {
        get { return Mathf.Max(1f - m_Stat.m_fDef, 0.1f); }
    }

    /// <summary>
    /// Never below 0.001, even when the stat is zero or negative.
    /// </summary>
    public float MissDelay
    {
        get { return Mathf.Max(m_Stat.m_fMissDelay, 0.001f);}
    }

    public bool IsGuest
    {
        get { return (m_LoginType == (int)eLoginType.Guest); }
    }
  public bool IsOffLine
  {
    get { return m_LoginType == (int) eLoginType.Offline; }
  }

  public bool IsOnLine
    {
        get { return m_LoginType == (int)eLoginType.Online;}
    }
    
    /// <summary>
    /// Looks up the equipped stance's classType string and parses it as Character.eStyle. A missing
    /// stance key or a classType that names no enum member throws.
    /// </summary>
    public Character.eStyle CurStyle
    {
        get {
            string stanceString = ItemManager.m_Stances[Instance.m_EquipedStance].m_Info.classType;
            return (Character.eStyle)Enum.Parse(typeof(Character.eStyle), stanceString);
        }
    }

    /// <summary>
    /// Plain wrapper; the value is sent with BuyArtifact requests.
    /// </summary>
    public int BuyID
    {

        get { return m_BuyID; }

        set {
            m_BuyID = value;
        }

    }
	
    /// <summary>
    /// Loads saved state into this instance, then refreshes the music button state through
    /// IABManager.
    /// </summary>
    void Init()
    {
        SyncPlayerInfo(true);

        IABManager.Instance.SetMusicBtnState();
    }

    /// <summary>
    /// True only when both Config and GameInfo report loaded; UpdateStamina does nothing until
    /// then.
    /// </summary>
    public bool IsDataLoaded()
    {
        return Config.IsLoaded && GameInfo.IsLoaded;
    }

    /// <summary>
    /// Levels up at most once per call: with m_Exp 80, nextExp 100 and exp 50 the total 130 becomes
    /// 30 and LevelUp runs. A gain larger than two thresholds leaves a remainder at or above the
    /// next threshold until a later call.
    /// </summary>
    public int AddExp(int exp)
    {
        m_Exp += exp;

        if (m_Exp >= GameInfo.CurrentLevelInfo.nextExp)
        {
            m_Exp -= GameInfo.CurrentLevelInfo.nextExp;
            LevelUp();
        }

        SyncPlayerInfo(false);

        return m_Exp;
    }

    /// <summary>
    /// Online players get level rewards from the server; others get the money and cash of the row
    /// just left and stamina topped up to max locally.
    /// </summary>
    void LevelUp()
    {
        m_Level += 1;
        if (!IsOnLine)
        {
            AddMoney(GameInfo.m_LevelTable[m_Level - 2].rewardValueMoney);
            AddCash(GameInfo.m_LevelTable[m_Level - 2].rewardValueCash);
            if (m_Stamina < m_StaminaMax)
                AddStamina(m_StaminaMax - m_Stamina);
        }
    }
#region Cash,Money,Heart
    /// <summary>
    /// Accepts any sign and never checks the balance; PayMoney is the checked way to spend. Updates
    /// the lobby label and saves.
    /// </summary>
    public long AddMoney(long m)
    {
        m_Money += m;

        UIMainLobbyBG.Instance.UpdateMoney(m_Money.ToString());

        SyncPlayerInfo(false);

        return m_Money;
    }

    /// <summary>
    /// Logs every call through Debug.LogError, then adds, updates the lobby label and saves.
    /// </summary>
    public long AddCash(long m)
    {
        Debug.LogError("AddCash: " + m);
        m_Cash += m;

        UIMainLobbyBG.Instance.UpdateCash(m_Cash.ToString());

        SyncPlayerInfo(false);

        return m_Cash;
    }

    /// <summary>
    /// Not capped at m_StaminaMax; refreshes the stamina label and saves.
    /// </summary>
    public int AddStamina(int cnt)
    {
        Debug.LogError("AddStamina: " + cnt);
        m_Stamina += cnt;

        UIMainLobbyBG.Instance.UpdateStaminaLabel(Util.StaminaLabelToString(0));

        SyncPlayerInfo(false);

        return m_Stamina;
    }

    /// <summary>
    /// Spends only when the balance covers the amount: with 50 cash, PayCash(50) returns true and
    /// leaves 0, while PayCash(51) returns false and changes nothing.
    /// </summary>
    public bool PayCash(long m)
    {
        if (m <= m_Cash)
        {
            m_Cash -= m;
            UIMainLobbyBG.Instance.UpdateCash(m_Cash.ToString());

            SyncPlayerInfo(false);
            return true;
        }
        return false;
    }

    /// <summary>
    /// Same rule as PayCash for money, taking an int amount against the long balance.
    /// </summary>
    public bool PayMoney(int m)
    {
        if (m <= m_Money)
        {
            m_Money -= m;
            UIMainLobbyBG.Instance.UpdateMoney(m_Money.ToString());

            SyncPlayerInfo(false);
            return true;
        }
        return false;
    }

    /// <summary>
    /// Adds one stamina per whole cycle since m_StaminaGenTime. With a 60-second cycle, stamina 2
    /// of 5 and 150 seconds elapsed: add is 2, stamina becomes 4, the clock moves 120 seconds
    /// forward, and the label shows 60 - 150 % 60 = 30 seconds left.
    /// </summary>
    public void UpdateStamina()
    {
        if (IsDataLoaded())
        {
            string str = Util.StaminaLabelToString(0);
            if (m_Stamina < m_StaminaMax)
            {
                int diff = (int)DateTime.Now.Subtract(m_StaminaGenTime).TotalSeconds;
                // Falls back to a 60-second cycle when Config.Instance is null.
                int staminaGenCycle = (Config.Instance != null ? Config.Instance.staminaPerSec : 60);
                int add = diff / staminaGenCycle;
                if (add > 0)
                {
                    // Capped so regeneration never goes past the max.
                    m_Stamina = Mathf.Min(m_StaminaMax, m_Stamina + add);
                    // Moves the clock by whole cycles only, so the 30 leftover seconds in the
                    // example still count toward the next unit.
                    m_StaminaGenTime = m_StaminaGenTime.AddSeconds(add * staminaGenCycle);

                    UIMainLobbyBG.Instance.UpdateStaminaCount();

                    SyncPlayerInfo(false);
                }
                
                // Uses diff from before the clock moved; its remainder modulo the cycle equals the
                // seconds already spent on the next unit, so the countdown is correct either way.
                str = Util.StaminaLabelToString(staminaGenCycle - diff % staminaGenCycle);
            }
            UIMainLobbyBG.Instance.UpdateStaminaLabel(str);
        }
    }

    /// <summary>
    /// Time when stamina will be full: with 2 of 5 and a 60-second cycle, m_StaminaGenTime plus 180
    /// seconds. Above max the result falls before the clock.
    /// </summary>
    public DateTime GetStaminaFullTime()
    {
        int staminaGenCycle = (Config.Instance != null ? Config.Instance.staminaPerSec : 60);

        return m_StaminaGenTime.AddSeconds((m_StaminaMax - m_Stamina) * staminaGenCycle);
    }

    /// <summary>
    /// Succeeds with stamina above zero or the free pass. At or below max it restarts the
    /// regeneration clock at this moment, discarding partial progress toward the next unit. It also
    /// reports a Try mission.
    /// </summary>
    bool ConsumeStamina()
    {
        if (m_Stamina > 0 || isStaminaFree)
        {
            if (m_Stamina <= m_StaminaMax)
                m_StaminaGenTime = DateTime.Now;

            m_Stamina = m_Stamina - (isStaminaFree ? 0 : 1);

            UIMainLobbyBG.Instance.UpdateStaminaCount();
            MissionManager.Instance.CheckOutGameMission(MissionManager.eMissionType2.Try);
            return true;
        }
        return false;
    }
#endregion

    /// <summary>
    /// At zero stamina without the free pass it opens a popup that leads to the cash shop on OK,
    /// and returns false. Otherwise survival may always start, and stage mode checks stage wave +
    /// 1, since wave is a zero-based stage index.
    /// </summary>
    public bool CanEnter()
    {
        if (m_Stamina <= 0 && !isStaminaFree)
        {
            string msg = Locale.Get("LackOfStamina");
            UIManager.PopupDialog.OpenOneBtnPopup(msg, (isOk) =>
            {
                if (isOk == true)
                {
                    UIManager.Instance.OpenCashShop_Noodles();
                    UIManager.Instance.SetUIStart();
                }
            });

            return false;
        }

        return GameMode.IsSuvival || CanEnter(Config.Instance.wave + 1);
    }

    /// <summary>
    /// A stage may be entered when it is already cleared or is the next stage in order.
    /// </summary>
    public bool CanEnter(int stageid)
    {
        return IsClearedStage(stageid) || IsNextOpenStage(stageid);
    }

    //클리어 정보 추가하는 함수
    public void AddClearedStage(int stageid, int iLevel, int iScore, int iPerfect)
    {
        // Picks the list and stage table for the current mode and shifts hard ids past the normal
        // ones: with 30 normal stages, hard stage 3 is stored as 33.
        List<StageInfo> stageInfo = new List<StageInfo>();
        if (GameMode.IsHard)
        {
            m_ClearedStages = m_ClearedStages_Hard;
            stageInfo = Config.m_HardStages;
            stageid += Config.m_Stages.Count;
        }
        else
        {
            m_ClearedStages = m_ClearedStages_Nomal;
            stageInfo = Config.m_Stages;
        }


        bool bExist = false;
        // A record already present only improves: clear level and best score rise but never fall,
        // a perfect flag is set but never cleared, and the clear count always rises by one.
        foreach (var cleared in m_ClearedStages)
        {
            if (cleared.stageID == stageid)
            {
                bExist = true;
                if (iLevel > cleared.isClear)
                    cleared.isClear = iLevel;
                if (iScore > cleared.bestScore)
                    cleared.bestScore = iScore;
                if (iPerfect > 0)
                    cleared.isPerfect = iPerfect;
                cleared.clearCount++;
                break;
            }
        }

        if (!bExist)
        {
            // Marks the next stage one-based, capped at the stage count: clearing normal stage 5
            // of 30 marks 6, clearing 30 marks 30, and hard id 33 gives 33 + 1 - 30 = 4.
            int newIndex = stageid + 1;
            if (GameMode.IsHard)
                newIndex -= Config.m_Stages.Count;
            int mark = Mathf.Min(newIndex, stageInfo.Count);
            ClearStageInfo cinfo = new ClearStageInfo();
            cinfo.isClear = iLevel;
            cinfo.bestScore = iScore;
            cinfo.clearCount = 1;

            if (iPerfect > 0)
            {
                cinfo.isPerfect = iPerfect;
            }

            if (GameMode.IsHard)
            {
                m_iMarkedStageIndex_Hard = mark;
                cinfo.stageID = stageid;
                m_ClearedStages_Hard.Add(cinfo);
                m_ClearedStages = m_ClearedStages_Hard;
            }
            else
            {
                m_iMarkedStageIndex_Nomal = mark;
                cinfo.stageID = stageid;
                m_ClearedStages_Nomal.Add(cinfo);
                m_ClearedStages = m_ClearedStages_Nomal;

                // Every tenth new normal clear opens the hard mode popup for world map Count / 10;
                // the 20th first clear uses the locale key WorldMapName2.
                int maxStageIndex = m_ClearedStages_Nomal.Count % 10;
                if ((maxStageIndex == 0) && (m_ClearedStages_Nomal.Count >= 10))
                {
                    string mapName = Locale.Get("WorldMapName" + (m_ClearedStages.Count / 10).ToString());
                    UIManager.Instance.OpenCompletePopUp(Locale.Get("~HardModeOpenInfo", mapName), true);
                }
            }



            // Only a first clear triggers the Clear achievement check.
            AchieveManager.CheckAchievements(AchieveManager.eType.Clear);
        }

        // Saves in both the new and the existing record case.
        SyncPlayerInfo(false);
    }

    /// <summary>
    /// Applies the hard offset, then searches whichever list m_ClearedStages points at; a stageid
    /// of 3 in hard mode with 30 normal stages looks for 33.
    /// </summary>
    public bool IsClearedStage(int stageid)
    {
        if (!cheat)
        {
            bool ret = false;

            if (GameMode.IsHard)
                stageid = Config.m_Stages.Count + stageid;

            foreach (var stage in m_ClearedStages)
            {
                if (stage.stageID == stageid)
                {
                    ret = true;
                    break;
                }
            }
            return ret;
        }

        return true;
    }

    //다음에 플레이할 스테이지인지 체크한다
    public bool IsNextOpenStage(int stageid)
    {
        //크리어를 한번이상 했다면
        if (m_ClearedStages.Count > 0)
        {
            // The next open stage is one past the number of clear records, so with records for
            // stages 1 to 4 only stage 5 is open; with no records only stage 1 is.
            return m_ClearedStages.Count + 1 == stageid;
        }
        
        //하나도 클리어 안했는데 스테이지 값이 1이면
        return stageid == 1;
    }

    /// <summary>
    /// Starts from the passive stats and adds store booster values on top, e.g. money factor 1 plus
    /// 0.2 gives 1.2. m_Stat is replaced first, so repeated calls rebuild rather than stack.
    /// </summary>
    public void CalculateCharacterStat()
    {
        m_Stat = SkillManager.Instance.CalculatePassiveStat();

        m_Stat.m_fLife += StoreItemManager.Instance.GetItemValue(StoreItemManager.eItemType.HPUp);
        m_Stat.m_fDef += StoreItemManager.Instance.GetItemValue(StoreItemManager.eItemType.ArmorUp);
        m_Stat.m_fPointFactor += StoreItemManager.Instance.GetItemValue(StoreItemManager.eItemType.ScoreUp);
        m_Stat.m_fMoneyFactor += StoreItemManager.Instance.GetItemValue(StoreItemManager.eItemType.MoneyUp);
        m_Stat.m_fExpFactor += StoreItemManager.Instance.GetItemValue(StoreItemManager.eItemType.ExpUp);
    }

    /// <summary>
    /// New level 1 item whose id comes from the shared counter by post-increment.
    /// </summary>
    public ItemUserInfo NewItem(string itemIndex)
    {
        return new ItemUserInfo(uniqueSkillIndex++, itemIndex, 1);
    }

    //장착하기
    public void EquipItem(Item item, int iSlotNum = -1)
    {
        List<int> slotInfos = null;
        List<int> equipInfos = null;

        // A stance replaces the single equipped index after ItemManager unequips the old one;
        // equipInfos stays null for stances, so no list bookkeeping follows.
        switch (item.m_ItemType)
        {
            case eItemType.Stance:
                ItemManager.UnequipItem(ItemManager.m_Stances[m_EquipedStance]);
                m_EquipedStance = item.m_UserInfo.itemIndex;
                break;
            case eItemType.Mystique:
                equipInfos = m_EquipedMystiques;
                slotInfos = m_EquipedMystiquesSlot;
                break;
            case eItemType.Artifact:
                equipInfos = m_EquipedArtifacts;
                slotInfos = m_EquipedArtifactsSlot;
                break;
        }

        if (equipInfos != null)
        {
            // An id already equipped is not added again. With slot -1 the id is appended;
            // otherwise it is inserted at the slot position and later ids shift right.
            if (!equipInfos.Contains(item.m_UserInfo.id))
            {
                if (iSlotNum == -1)
                {
                    equipInfos.Add(item.m_UserInfo.id);
                }
                else
                {
                    equipInfos.Insert(iSlotNum, item.m_UserInfo.id);
                }

                // Records the slot number once: slots [0, 1] with iSlotNum 2 become [0, 1, 2], and
                // a slot already listed leaves the list as it is.
                if (slotInfos.IndexOf(iSlotNum) == -1 )
                {
                    if(slotInfos.Count > iSlotNum)
                      slotInfos.Insert(iSlotNum, iSlotNum);
                    else
                        slotInfos.Add(iSlotNum);
                }
            }

        }

        // Saves the equip lists before ItemManager and the lobby UI are updated.
        Save();

        ItemManager.EquipItem(item);

        // The union effect is shown only when the lobby character UI exists.
        if (UI_OPMainLobby_Character.Instance != null)
        {
            UI_OPMainLobby_Character.Instance.SetUnionEffect(item);
        }
    }

    //문양 해제하기
    public void UnequipItem(Item item)
    {
        List<int> equipInfos = null;

        // Stances have no case here, so for them only ItemManager.UnequipItem runs. Slot lists are
        // never changed, so a later EquipItem into the same slot finds its number already
        // recorded.
        switch (item.m_ItemType)
        {
            case eItemType.Mystique:
                equipInfos = m_EquipedMystiques;
                break;
            case eItemType.Artifact:
                equipInfos = m_EquipedArtifacts;
                break;
        }

        if (equipInfos != null)
        {
            if (equipInfos.Contains(item.m_UserInfo.id))
            {
                equipInfos.Remove(item.m_UserInfo.id);
            }
        }

        Save();

        ItemManager.UnequipItem(item);

    }

    /// <summary>
    /// Finds the item equipped in a zero-based slot and unequips it. The slot number gives a
    /// position in the slot list, and the id at the same position in the equip list names the item;
    /// a slot not recorded or a position past the ids does nothing.
    /// </summary>
    public void UnequipItem(eItemType type, int iSlotNum)
    {
        List<int> slotInfos = null;
        List<int> equipInfos = null;

        switch (type)
        {
            case eItemType.Mystique:
                equipInfos = m_EquipedMystiques;
                slotInfos = m_EquipedMystiquesSlot;
                break;
            case eItemType.Artifact:
                equipInfos = m_EquipedArtifacts;
                slotInfos = m_EquipedArtifactsSlot;
                break;
        }

        // Slots [0, 2] with ids [11, 15] and iSlotNum 2 give index 1 and id 15.
        int index = slotInfos.IndexOf(iSlotNum);
        Item equipItem=null;
        if (index != -1 && equipInfos != null && index < equipInfos.Count)
        {
            equipItem = ItemManager.GetItem(equipInfos[index]);
            if (equipItem != null)
            {
                UnequipItem(equipItem);
            }
        }

    }

    //이아이템이 장착한 아이템인지 체크
    public bool IsEquipedItem(Item item)
    {
        // A stance is matched by table index string, mystiques and artifacts by instance id, any
        // other type is never equipped.
        if (item.m_ItemType == eItemType.Stance)
        {
            return item.m_Info.index == m_EquipedStance;
        }
        else if(item.m_ItemType == eItemType.Mystique)
        {
            return m_EquipedMystiques.Contains(item.m_UserInfo.id);
        }
        else if(item.m_ItemType == eItemType.Artifact)
        {
            return m_EquipedArtifacts.Contains(item.m_UserInfo.id);
        }
        return false;
    }

    /// <summary>
    /// Ownership of a stance is decided by its itemIndex string, not by instance id.
    /// </summary>
    public bool IsBoughtStance(string index)
    {
        bool isBought = false;
        foreach(ItemUserInfo info in m_StanceInfos)
        {
            if(info.itemIndex == index)
            {
                isBought = true;
                break;
            }
        }
        return isBought;
    }

    //이아이템이 유저 인벤토리에 들어잇는지 체크
    public bool IsHaveItem(Item item)
    {
        // Matches by instance id, so two copies of the same table item count separately.
        List<ItemUserInfo> infos = null;
        if (item.m_ItemType == eItemType.Stance)
        {
            infos = m_StanceInfos;
        }
        else if(item.m_ItemType == eItemType.Mystique)
        {
            infos = m_MystiqueInfos;
        }
        else if (item.m_ItemType == eItemType.Artifact)
        {
            infos = m_ArtifactInfos;
        }

        if (infos != null)
        {
            ItemUserInfo info = infos.Find(
                delegate(ItemUserInfo element)
                {
                    return element.id == item.m_UserInfo.id;
                }
            );
            return info != null;
        }

        return false;
    }

    //============설정 정보 저장용===============
    public void SetBGSound(bool on)
    {
        // Sets music volume to full or zero, then saves the option.
        isBGSoundOn = on;
        if (isBGSoundOn == true)
            BGMManager.Instance.SetVolume(1f);
        else
            BGMManager.Instance.SetVolume(0f);

        Save();
    }

    public void SetEffectSoundOn(bool on)
    {
        // Sets effect volume to full or zero, then saves the option.
        isEffectSoundOn = on;
        if (isEffectSoundOn == true)
            SoundManager.Instance.SetVolume(1f);
        else
            SoundManager.Instance.SetVolume(0f);

        Save();
    }

    public void SetRecordGame(bool on)
    {
        // Only stores and saves the option; nothing else here reads it.
        isRecordGameOn = on;
        Save();
    }

    /// <summary>
    /// Sets the step's flag, optionally checks tutorial rewards, then saves. A step value without a
    /// case changes nothing but still saves.
    /// </summary>
    public void Check_Tutorial(eTutorialStep step , bool bSend = true )
    {
        switch (step)
        {
            case eTutorialStep.Brawler:
                {
                    m_Tutorial_Brawler = true;
                } break;
            case eTutorialStep.Mystique:
                {
                    m_Tutorial_Mystique = true;
                } break;
            case eTutorialStep.Artifact:
                {
                    m_Tutorial_Artifact = true;
                } break;
            case eTutorialStep.Suvival:
                {
                    m_Tutorial_Suvival = true;
                } break;
            case eTutorialStep.TheOne:
                {
                    m_Tutorial_TheOne = true;
                } break;
            case eTutorialStep.SmashRound:
                {
                    m_Tutorial_SmashRound = true;
                } break;
            case eTutorialStep.Angel:
                {
                    m_Tutorial_Angel = true;
                } break;
        }

        if(bSend)
            SendCheck_Tutorial();

        SyncPlayerInfo(false);
    }

    /// <summary>
    /// Two independent checks: with Brawler, Mystique, Artifact, Suvival and TheOne done
    /// (SmashRound is not needed) and state 3, reward 4 is given; with Angel done and state 4,
    /// reward 5 is given.
    /// </summary>
    public void SendCheck_Tutorial()
    {
        if (m_Tutorial_Brawler &&
            m_Tutorial_Mystique &&
            m_Tutorial_Artifact &&
            m_Tutorial_Suvival  &&
            m_Tutorial_TheOne)
        {
            if (m_TutorialState == 3)
            {
                TutorialUICustom.Instance.InGameReward(4 , true);
            }
        }

        if(m_Tutorial_Angel)
        {
            if(m_TutorialState == 4)
            {
                TutorialUICustom.Instance.InGameReward(5, true);
            }
        }

    }

    public void RefreshInfo(UIAtlasManager.eType _Type)
    {
        // Online only. Each category reloads its list with an empty callback; categories such as
        // Money request nothing.
        if (!Instance.IsOnLine)
            return;

        switch (_Type)
        {
            case UIAtlasManager.eType.Item:
                SkillList((p, success) => { });
                break;
            case UIAtlasManager.eType.Stance:
                CharacterList((p, success) => { });
                break;
            case UIAtlasManager.eType.Artifact:
                TreasureList((p, success) => { });
                break;
        }
    }

    #region serverIO

    // 패킷을 받으면 정보를 갱신한다
    void CommonPacketHandler(HttpNetwork.Packet p, OnResult resultCallback)
    {
        // On success each shared field is copied by name through reflection when the concrete
        // packet type declares it; a packet type without that field leaves the local value as it
        // was. The casts unbox, so a field of another type throws InvalidCastException.
        if (p.ERROR == 0)
        {
            FieldInfo fMoney = p.GetType().GetField("money");
            if (fMoney != null)
            {
                m_Money = (long)fMoney.GetValue(p);
            }
            FieldInfo fCash = p.GetType().GetField("cash");
            if (fCash != null)
            {
                m_Cash = (long)fCash.GetValue(p);
            }
            FieldInfo fHeart = p.GetType().GetField("heart");
            if (fHeart != null)
            {
                m_Stamina = (int)fHeart.GetValue(p);
            }
            FieldInfo fHeartTime = p.GetType().GetField("heartTimeSeconds");
            if (fHeartTime != null)
            {
                int heartTimeSeconds = (int)fHeartTime.GetValue(p);
                // heartTimeSeconds is the time left to the next unit: with staminaPerSec 60 and 20
                // seconds left, the clock is set 40 seconds back. A value of 0 leaves the clock as
                // it was.
                if (heartTimeSeconds != 0)
                    m_StaminaGenTime = DateTime.Now.AddSeconds(-Config.Instance.staminaPerSec + heartTimeSeconds);

                // Local push delay with fixed 600-second units up to 4 plus a 30-second margin:
                // stamina 2 and 20 seconds left give 2 * 600 + 20 + 30 = 1250 seconds.
                float StaminaTime = ((4 - m_Stamina) * 600) + heartTimeSeconds + 30.0f; // 현재 스테미나까지 충전 시간 + 오프라인 보정시간
                // Scheduled only with the stamina push option on and stamina below 5.
                if (isStaminaLacalPushOn  && m_Stamina < 5)
                    PushManager.Instance.AddLocalPush(0, Locale.Get("LocalPushMain_StaminaText"), StaminaTime, false);
            } 
            FieldInfo fExp = p.GetType().GetField("exp");
            if (fExp != null)
            {
                m_Exp = (int)fExp.GetValue(p);
            }
            FieldInfo fLevel = p.GetType().GetField("level");
            if (fLevel != null)
            {
                m_Level = (int)fLevel.GetValue(p);
            }
            FieldInfo fLotteryPoint = p.GetType().GetField("lotteryPoint");
            if (fLotteryPoint != null)
            {
                m_lotteryPoint = (int)fLotteryPoint.GetValue(p);
            }
            FieldInfo fLotteryHighCoupon = p.GetType().GetField("lotteryHighCoupon");
            if (fLotteryHighCoupon != null)
            {
                m_lotteryHighCoupon = (int)fLotteryHighCoupon.GetValue(p);
            }
            FieldInfo fLotteryCoupon = p.GetType().GetField("lotteryCoupon");
            if (fLotteryCoupon != null)
            {
                m_lotteryCoupon = (int)fLotteryCoupon.GetValue(p);
            }
            FieldInfo fVipRemainSecond = p.GetType().GetField("vipRemainSeconds");
            if (fVipRemainSecond != null)
            {
                m_iVipRemainSeconds = (int)fVipRemainSecond.GetValue(p);
            }
        }
        else
        {
            Util.DebugLog(p.DECODED_ERROR_MESSAGE);
        }

        // Called after the field copy so callbacks see updated balances, and also on failure with
        // success false.
        if (resultCallback != null)
            resultCallback(p, p.ERROR == 0);

        // Error -10000 opens the maintenance popup after the callback; on close it clears the
        // login flag and loads the splash scene.
        if (p.ERROR == -10000)
        {
            UIManager.PopupDialog.OpenOneBtnPopup(Locale.Get("~MaintenanceOnGame"),
            delegate(bool isOk)
            {
                Instance.m_bIsLogined = false;
                Application.LoadLevel("SplashScene01");
            }
            );
        }
    }
    //가입
    public void Join(string email, string pw,OnResult resultFunc)
    {
        // The reply goes straight through the common handler; nothing here is synced from it.
        ServerManager.Network.Join(email, pw,
            p =>
            {
                CommonPacketHandler(p, resultFunc);
            }
        );
    }

    //로그인 할때 들어오는 함수
    public void Login(string email, string pw, OnResult resultFunc)
    {
        // Stays null unless online with stored offline stock, in which case it carries the upload.
        CustomNetwork.OfflineInfo offlineInfo = null;

        // Without the online login type no request is sent. A guest gets a locally built starting
        // packet; an Offline login gets an empty packet that LoginSync ignores, keeping the saved
        // state.
        if (!IsOnLine)
        {
            CustomNetwork.LOGIN login = new CustomNetwork.LOGIN();
            if (IsGuest)
            {
                m_bGusestStart = true;
                // Starting items use ids 1, 2 and 3; the character has s = 1, so SyncStanceInfo
                // equips stance "1", while skill and treasure have no slot and are owned but not
                // equipped.
                login.characters = new CustomNetwork.ServerItemInfo[1] { new CustomNetwork.ServerItemInfo() { i = 1, l = 1, o = "1", s = 1 } };
                login.skills = new CustomNetwork.ServerItemInfo[1] { new CustomNetwork.ServerItemInfo() { i = 2, l = 1, o = Config.Instance.startSkill } };
                login.treasures = new CustomNetwork.ServerItemInfo[1] { new CustomNetwork.ServerItemInfo() { i = 3, l = 1, o = Config.Instance.startArtifact } };

                login.cash = Config.Instance.startCash;
                login.money = Config.Instance.startGold;
                login.heart = Config.Instance.startStamina;
                login.skillSlot = 1;
                login.treasureSlot = 1;
                login.treasureInventory = 15;
                login.userID = -1;
                login.level = 1;
                login.league = new CustomNetwork.LeagueInfo() { grade = 1 };
                login.stages = new CustomNetwork.ClearedStageInfo[0];
                login.nickname = "Guest";
                
                // Matches the three ids above, so locally created items start at 4.
                uniqueSkillIndex = 4;
            }

            // LoginSync then switches the guest to Offline; the callback gets the local packet and
            // true without going through CommonPacketHandler.
            Instance.LoginSync(email, pw, login);

            if (resultFunc != null)
                resultFunc(login, true);
            return;
        }


        // Packs offline totals for the server. elapsedTime is the seconds since the stamina clock,
        // so the server can work out regeneration during the offline period.
        if (m_OfflineStock.bHaveStock)
        {
            offlineInfo = new CustomNetwork.OfflineInfo();
            offlineInfo.playCount = m_OfflineStock.PlayCount;
            offlineInfo.money = m_OfflineStock.Money;
            offlineInfo.cash = m_OfflineStock.Cash;
            offlineInfo.exp = m_OfflineStock.Exp;
            offlineInfo.usingStamina = m_OfflineStock.UsingStamina;
            offlineInfo.curStamina = m_Stamina;
            offlineInfo.elapsedTime = (int)DateTime.Now.Subtract(m_StaminaGenTime).TotalSeconds;
            offlineInfo.tutorial = m_TutorialState;
            // The copied list is new but holds the same record objects, so setting failCount below
            // also changes records in m_ClearedStages_Nomal and m_ClearedStages_Hard.
            offlineInfo.clearedStage = new List<ClearStageInfo>(m_ClearedStages_Nomal);
            foreach (var info in m_ClearedStages_Hard)
            {
                offlineInfo.clearedStage.Add(info);
            }

            // A failed stage with a record gets its fail count set; a stage never cleared gets a
            // new zeroed record, e.g. m_FailStages {7: 2} with no record for 7 adds
            // ClearStageInfo(7, 2).
            foreach (var failInfo in m_FailStages)
            {
                var exist = offlineInfo.clearedStage.Find(new Predicate<ClearStageInfo>(element => { return element.stageID == failInfo.Key; }));
                if (exist != null)
                    exist.failCount = failInfo.Value;
                else
                {
                    exist = new ClearStageInfo(failInfo.Key, failInfo.Value);
                    offlineInfo.clearedStage.Add(exist);
                }
            }
        }
        
        
        // On success LoginSync runs before the common handler, so the callback sees the synced
        // state.
        ServerManager.Network.Login(email, pw, offlineInfo,
            p =>
            {
                if (p.ERROR == 0)
                {
                    CustomNetwork.LOGIN login = p as CustomNetwork.LOGIN;
                    if (login != null)
                    {
                        Instance.LoginSync(email, pw, login);
                    }
                }

                CommonPacketHandler(p, resultFunc);
            }
        );
    }

    //로긴정보 동기화하는 부분
    public void LoginSync(string email, string pw, CustomNetwork.LOGIN login)
    {
        // The flag is set first; an Offline login only points m_ClearedStages at the normal list
        // and keeps all saved values.
        m_bIsLogined = true;

        if (IsOffLine)
        {
            m_ClearedStages = m_ClearedStages_Nomal;
            return;
        }

        // A guest becomes Offline and the network is put in offline mode, so its later logins take
        // the early return above.
        if (IsGuest)
        {
            m_LoginType = (int)eLoginType.Offline;
            HttpNetwork.offlineMode = true;
        }

        // Stores the credentials passed to Login, which for a guest are whatever the caller
        // supplied.
        m_LoginID = email;
        m_LoginPW = pw;
        m_PlayerID = login.userID;

        // The notice is shown only when its text is not empty.
        m_bShowNotice = !string.IsNullOrEmpty(login.notice);
        m_NoticeText = login.notice;
        m_NoticeTexUrl = login.bannerImageURL;
        m_NoticeLinkUrl = login.bannerLinkURL;
        m_NoticeTexVer = login.bannerID;
        
        m_Nickname = login.nickname;
        m_Level = login.level;
        m_Exp = login.exp;
        m_Money = login.money;
        m_Cash = login.cash;
        m_Stamina = login.heart;
        m_TutorialState = login.tutorial;
        m_MesssageCount = login.messsagecount;
        m_MystiqueSlot = login.skillSlot;
        m_ArtifactSlot = login.treasureSlot;
        m_ArtifactInvenMax = login.treasureInventory;
        m_lotteryPoint = login.lotteryPoint;
        m_lotteryHighCoupon = login.lotteryHighCoupon;
        m_lotteryCoupon = login.lotteryCoupon;
        m_iVipRemainSeconds = login.vipRemainSeconds;
        m_idevelopment = login.development;

        // Grade changes only when the packet has league data.
        if (login.league != null)
            m_LeagueGrade = login.league.grade;

        if (login.achievements != null)
        {
            SyncAchievment(login.achievements);
        }

        if (login.characters != null)
        {
            SyncStanceInfo(login.characters, false);
        }

        if (login.skills != null)
        {
            SyncMysticqueInfo(login.skills, false);
        }

        if (login.treasures != null)
        {
            SyncArtifactInfo(login.treasures, false);
        }

        // Missions are applied now when MissionManager exists, otherwise held in m_MissionPackets.
        if (login.missions != null)
        {
            if (MissionManager.Instance != null)
                SyncMissionInfo(login.missions);
            else
                m_MissionPackets = login.missions;
        }
        
        // Updates shop table entries with server bonus values and purchase counts, and collects
        // store product ids of Cash and Special entries for IABManager; one server id is renamed
        // to MonthlyCard before the query. Shop items absent from the table are skipped.
        if (login.shop != null)
        {
            List<string> productIDs = new List<string>();

            foreach (var itemInfo in login.shop)
            {
                var shopInfo = Array.Find<GameInfo.ShopInfo>(GameInfo.m_ShopInfoTable,
                    new System.Predicate<GameInfo.ShopInfo>(
                        delegate(GameInfo.ShopInfo element) { return element.itemID == itemInfo.i; }));
                if (shopInfo != null)
                {
                    shopInfo.moreAmount = itemInfo.ma;
                    shopInfo.morePercent = itemInfo.mp;
                    shopInfo.count = itemInfo.c;

                    if (shopInfo.productType == "Cash" || shopInfo.productType == "Special")
                    {
                        if (itemInfo.p == "ofdpm")
                        {
                            productIDs.Add("MonthlyCard");
                        }
                        else
                        {
                            productIDs.Add(itemInfo.p);
                        }
                    }

                    // A count above zero for either product id variant turns the matching flag on;
                    // nothing here turns it off.
                    if (shopInfo.productID == "adfree" && shopInfo.count > 0)
                        isAdFree = true;
                    if (shopInfo.productID == "staminafree" && shopInfo.count > 0)
                        isStaminaFree = true;

                    if (shopInfo.productID == "adfreei" && shopInfo.count > 0)
                        isAdFree = true;
                    if (shopInfo.productID == "staminafreei" && shopInfo.count > 0)
                        isStaminaFree = true;
                }
            }

            IABManager.Instance.QueryProductData(productIDs);
        }

        if (login.stages != null)
        {
            SyncClearedStageInfo(login.stages, false);
        }

        if (login.items != null)
        {
            SyncBoosterItemInfo(login.items, false);
        }

        // Offline stock is cleared only after the server's state has been applied.
        ClearOfflineStock();

        m_DaliyEventActive = login.daliyEventActive;

        // Re-runs the ownership, slot and equip achievement checks against the freshly synced
        // inventory.
        AchieveManager.CheckAchievements(AchieveManager.eType.MantisMaster);
        AchieveManager.CheckAchievements(AchieveManager.eType.DrunkenMaster);
        AchieveManager.CheckAchievements(AchieveManager.eType.CraneMaster);
        AchieveManager.CheckAchievements(AchieveManager.eType.EagleMaster);
        AchieveManager.CheckAchievements(AchieveManager.eType.TigerMaster);
        AchieveManager.CheckAchievements(AchieveManager.eType.Mystique);
        AchieveManager.CheckAchievements(AchieveManager.eType.Artifact);
        AchieveManager.CheckAchievements(AchieveManager.eType.MystiqueSlot);
        AchieveManager.CheckAchievements(AchieveManager.eType.ArtifactSlot);
        AchieveManager.CheckAchievements(AchieveManager.eType.EquipSkill);
        AchieveManager.CheckAchievements(AchieveManager.eType.EquipArtifact);
        AchieveManager.CheckAchievements(AchieveManager.eType.StanceEnchant);

        SyncPlayerInfo(false);

        // A nonzero attendance reward stores the attendance data for display; otherwise only the
        // flag is cleared.
        if (login.attendanceReward != 0)
        {
            m_Attend = true;
            m_AttendCount = login.attendanceCount;
            m_AttendRemainDays = login.attendanceDays;
        }
        else
        {
            m_Attend = false;
        }
    }

    public void SyncStanceInfo(CustomNetwork.ServerItemInfo[] stances, bool bReproduce)
    {
        // Replaces the owned list. The last entry with s not 0 becomes equipped; when no entry is
        // flagged the previous m_EquipedStance remains.
        m_StanceInfos.Clear();

        foreach (var item in stances)
        {
            m_StanceInfos.Add(new ItemUserInfo(item));

            //장착하는
            if (item.s != 0)
            {
                m_EquipedStance = item.o;
            }
        }

        // bReproduce rebuilds ItemManager's inventory from the new lists.
        if(bReproduce)
            ItemManager.CreateInven();
    }

    public void SyncMysticqueInfo(CustomNetwork.ServerItemInfo[] mysticques, bool bReproduce)
    {
        // Owned and equipped lists are all cleared, so the server list fully replaces local equip
        // state.
        m_MystiqueInfos.Clear();
        m_EquipedMystiques.Clear();
        m_EquipedMystiquesSlot.Clear();

        foreach (var item in mysticques)
        {
            m_MystiqueInfos.Add(new ItemUserInfo(item));
        }
        // Looping over slot numbers outside the item loop orders the result by slot, stored
        // zero-based: A with s = 2 and B with s = 1 give slots [0, 1] and ids [B, A]. Values of s
        // outside 1 to 3 leave the item owned but not equipped.
        for (int i = 1; i < 4; i++)
        {
            foreach (var item in mysticques)
            {
                //장착하는
                if (item.s == i)
                {
                    m_EquipedMystiquesSlot.Add(i - 1);
                    m_EquipedMystiques.Add(item.i);
                }
            }
        }

        if (bReproduce)
            ItemManager.CreateInven();
    }

    public void SyncArtifactInfo(CustomNetwork.ServerItemInfo[] artifacts, bool bReproduce)
    {
        // Same replacement and slot ordering as SyncMysticqueInfo, for artifacts.
        m_ArtifactInfos.Clear();
        m_EquipedArtifacts.Clear();
        m_EquipedArtifactsSlot.Clear();

        foreach (var item in artifacts)
        {
            m_ArtifactInfos.Add(new ItemUserInfo(item));
        }
        for (int i = 1; i < 4; i++)
        {
            foreach (var item in artifacts)
            {
                //장착하는
                if (item.s == i)
                {
                    m_EquipedArtifactsSlot.Add(i - 1);
                    m_EquipedArtifacts.Add(item.i);
                }
            }
        }

        if (bReproduce)
            ItemManager.CreateInven();
    }

    public void SyncMissionInfo(CustomNetwork.MissionInfo[] mission)
    {
        // MissionManager gets the full list first; then local entries whose key is not a server
        // mission number are dropped.
        MissionManager.Instance.SetMissionNum(mission);
        if (m_MissionInfos != null)
        {
            List<int> srvMissionList = new List<int>();
            foreach (var it in mission)
            {
                srvMissionList.Add(it.m);
            }
            // Keys are collected before removal because changing a Dictionary while enumerating
            // its Keys throws.
            List<int> removeKeys = new List<int>();
            foreach (var it in m_MissionInfos.Keys)
            {
                if (srvMissionList.Contains(it) == false)
                {
                    removeKeys.Add(it);
                }
            }

            foreach (var iterate in removeKeys)
            {
                m_MissionInfos.Remove(iterate);
            }
        }
    }

    public void SyncNoticeInfo(CustomNetwork.NOTICEInfo[] notice, bool bReproduce)
    {
        // Replaces all notices with the server list.
        m_NoticeInfos.Clear();
        foreach (var item in notice)
        {
            m_NoticeInfos.Add(new NoticeInfo(item));
        }
    }

    public void SyncClearedStageInfo(CustomNetwork.ClearedStageInfo[] Info, bool bReproduce)
    {
        // Both lists are rebuilt; an id up to the normal stage count goes to the normal list,
        // above it to the hard list, so with 30 normal stages id 30 is normal and 31 is hard.
        m_ClearedStages_Nomal.Clear();
        m_ClearedStages_Hard.Clear();

        foreach (var item in Info)
        {
            ClearStageInfo cInfo = new ClearStageInfo();

            cInfo.stageID = item.i;
            cInfo.isClear = item.c;
            cInfo.bestScore = item.s;
            cInfo.clearCount = item.cc;
            cInfo.isPerfect = item.p;

            if (cInfo.stageID <= Config.m_Stages.Count)
                m_ClearedStages_Nomal.Add(cInfo);
            else
                m_ClearedStages_Hard.Add(cInfo);
        }
        // Ends with the alias on the normal list whatever the current mode.
        m_ClearedStages = m_ClearedStages_Nomal;
        AchieveManager.CheckAchievements(AchieveManager.eType.Clear);
    }

    public void SyncBoosterItemInfo(CustomNetwork.BoosterItemInfo[] Info, bool bReproduce)
    {
        // Replaces the inventory; the store UI is refreshed only with bReproduce and an existing
        // StoreItem.
        m_BoosterItemInventory.Clear();

        foreach (var item in Info)
        {
            m_BoosterItemInventory.Add(new BoosterItemInfo(item));
        }

        if (bReproduce == true && StoreItem.Instance != null)
            StoreItem.Instance.UpdatePlayerItem();
    }

    public void AddBoosterItem(int id, int iCount)
    {
        // Adds to every stack with the id, since the loop does not stop at the first match; with
        // no match a new stack is added. Nothing is saved here.
        bool bExist = false;
        foreach (var item in m_BoosterItemInventory)
        {
            if (item.instantItemID == id)
            {
                item.amount += iCount;
                bExist = true;
            }
        }

        if (!bExist)
        {
            m_BoosterItemInventory.Add(new BoosterItemInfo(id, iCount));
        }
    }

    public void AddAchievementInfo(string key, int iCount)
    {
        // Accumulates progress, starting a new key at iCount.
        if (m_AchievementInfos.ContainsKey(key))
        {
            m_AchievementInfos[key] += iCount;
        }
        else
        {
            m_AchievementInfos.Add(key, iCount);
        }
    }

    public bool SetAchievementInfo(string key, int iCount)
    {
        // Keeps the highest value: stored 5 with iCount 3 returns false and keeps 5, iCount 8
        // stores 8 and returns true; a new key always returns true.
        bool result = true;
        if (m_AchievementInfos.ContainsKey(key))
        {
            if (m_AchievementInfos[key] < iCount)
            {
                m_AchievementInfos[key] = iCount;            
            }
            else
            {
                result = false;
            }

        }
        else
        {            
            m_AchievementInfos.Add(key, iCount);
        }
        return result;
    }

    public void SyncAchievment(CustomNetwork.AchievementInfo[] infos)
    {
        // Rebuilt from the server. Entries whose index is not in the achievement table are
        // skipped, done flags come from r > 0, and several entries of one type keep the highest
        // progress through SetAchievementInfo.
        m_AchievementInfos.Clear();
        foreach (var item in infos)
        {
            var achieveInfo = Array.Find<GameInfo.AchievementInfo>(GameInfo.m_AchievementTable,
                new System.Predicate<GameInfo.AchievementInfo>(
                    delegate(GameInfo.AchievementInfo element) { return element.index == item.a; }));

            if (achieveInfo != null)
            {
                achieveInfo.bIsDone = item.r > 0;

                SetAchievementInfo(achieveInfo.type, item.p);
            }
        }

        if (MissionManager.Instance != null)
            MissionManager.Instance.SetMissionSuccessMark();
    }

    public void SyncLobbyInfo(CustomNetwork.LOBBY Info)
    {
        // Stores the lobby counters, then lets UIManager check attendance.
        m_messageCount = Info.messageCount;
        m_friendRequestCount = Info.friendRequestCount;

        UIManager.Instance.CheckAttend();
    }

    public void BuyMysticqueSlot(OnResult result)
    {
        // Asks for the next slot number; the local count rises by one only on success, before the
        // common handler runs.
        UIManager.ShowWaitMessage(true);
        ServerManager.Network.BuyMystiqueSlot(m_PlayerID, m_MystiqueSlot + 1,
            p =>
            {
                UIManager.ShowWaitMessage(false);

                if (p.ERROR == 0)
                {
                    m_MystiqueSlot += 1;
                    SyncPlayerInfo(false);
                    AchieveManager.CheckAchievements(AchieveManager.eType.MystiqueSlot);
                }
                CommonPacketHandler(p, result);
            }
        );
    }

    public void BuyArtifactSlot(OnResult result)
    {
        // Same pattern as BuyMysticqueSlot for artifact slots.
        UIManager.ShowWaitMessage(true);
        ServerManager.Network.BuyArtifactSlot(m_PlayerID, m_ArtifactSlot + 1,
            p =>
            {
                UIManager.ShowWaitMessage(false);

                if (p.ERROR == 0)
                {
                    m_ArtifactSlot += 1;
                    SyncPlayerInfo(false);
                    AchieveManager.CheckAchievements(AchieveManager.eType.ArtifactSlot);
                }
                CommonPacketHandler(p, result);
            }
        );
    }

    public void BuyStance(string itemIndex, OnResult result)
    {
        // Off the online login type, an offline callback is registered that stores the packet in
        // m_OfflinePackets and reports success with a null packet. The BuyStance request below is
        // issued in either case.
        if (!IsOnLine)
        {
            ServerManager.Network.SetOfflineFunc(
                p =>
                {
                    UIManager.ShowWaitMessage(false);

                    p.Set(p.GetSendingObject(), null);
                    m_OfflinePackets.Add(p);

                    if (result != null)
                        result(null, true);
                }
            );
        }

        // On success the reply's list replaces the owned stances and rebuilds the inventory.
        UIManager.ShowWaitMessage(true);
        ServerManager.Network.BuyStance(m_PlayerID, int.Parse(itemIndex),
            p =>
            {
                UIManager.ShowWaitMessage(false);
                var lp = p as CustomNetwork.ITEMLIST;
                if (p.ERROR == 0 && lp.list != null)
                {
                    SyncStanceInfo(lp.list, true);
                }
                CommonPacketHandler(p, result);
            }
        );
    }

    public void BuyMysticque(string itemIndex, OnResult result)
    {
        // Same offline registration as BuyStance, for mystiques.
        if (!IsOnLine)
        {
            ServerManager.Network.SetOfflineFunc(
                p =>
                {
                    UIManager.ShowWaitMessage(false);

                    p.Set(p.GetSendingObject(), null);
                    m_OfflinePackets.Add(p);

                    if (result != null)
                        result(null, true);
                }
            );
        }
        UIManager.ShowWaitMessage(true);
        ServerManager.Network.BuyMystique(m_PlayerID, int.Parse(itemIndex),
            p =>
            {
                UIManager.ShowWaitMessage(false);
                var lp = p as CustomNetwork.ITEMLIST;
                if (p.ERROR == 0 && lp.list != null)
                {
                    SyncMysticqueInfo(lp.list, true);
                }
                CommonPacketHandler(p, result);
            }
        );
    }

    public void BuyArtifact(int grade, float fFactor, OnResult result)
    {
        // Gacha purchase; the factor is sent as text. On success the list for the won item's
        // category is reloaded.
        ServerManager.Network.BuyArtifact(m_PlayerID, grade, m_BuyID, fFactor.ToString(),
            p =>
            {
                var gp = p as CustomNetwork.GATCHA;
                if (p.ERROR == 0)
                {
                    GameInfo.ItemInfo iteminfo = GameInfo.m_ItemTable[gp.itemOriginalID.ToString()];
                    // Item types other than Mystique and Artifact stay on Money, which RefreshInfo
                    // ignores.
                    UIAtlasManager.eType localCategoryType = UIAtlasManager.eType.Money;
                    if (iteminfo.itemType == "Mystique")
                        localCategoryType = UIAtlasManager.eType.Item;
                    else if (iteminfo.itemType == "Artifact")
                        localCategoryType = UIAtlasManager.eType.Artifact;

                    RefreshInfo(localCategoryType);
                }
                CommonPacketHandler(p, result);
            }
        );
    }

    public void EquipStance(int itemID, OnResult result)
    {
        // Offline callback equips the stance locally through EquipItem; the request is issued in
        // either case.
        if (!IsOnLine)
        {
            ServerManager.Network.SetOfflineFunc(
                p =>
                {
                    UIManager.ShowWaitMessage(false);

                    EquipItem(ItemManager.GetItem(itemID));

                    if (result != null)
                        result(null, true);
                }
            );
        }

        UIManager.ShowWaitMessage(true);
        ServerManager.Network.EquipStance(m_PlayerID, itemID,
            p =>
            {
                UIManager.ShowWaitMessage(false);
                var lp = p as CustomNetwork.ITEMLIST;
                if (p.ERROR == 0 && lp.list != null)
                {
                    SyncStanceInfo(lp.list, true);
                }
                CommonPacketHandler(p, result);
            }
        );
    }

    public void EquipMyticqe(int itemID, int slotIndex, OnResult result)
    {
        // slotIndex is one-based for the server. The offline callback converts it to zero-based,
        // so slotIndex 2 frees and then fills local slot 1.
        if (!IsOnLine)
        {
            ServerManager.Network.SetOfflineFunc(
                p =>
                {
                    UIManager.ShowWaitMessage(false);

                    UnequipItem(eItemType.Mystique, slotIndex - 1);
                    EquipItem(ItemManager.GetItem(itemID), slotIndex - 1);

                    if (result != null)
                        result(null, true);
                }
            );
        }

        UIManager.ShowWaitMessage(true);
        ServerManager.Network.EquipMystique(m_PlayerID, itemID, slotIndex,
            p =>
            {
                UIManager.ShowWaitMessage(false);
                var lp = p as CustomNetwork.ITEMLIST;
                if (p.ERROR == 0 && lp.list != null)
                {
                    SyncMysticqueInfo(lp.list, true);
                }
                CommonPacketHandler(p, result);
            }
        );
    }

    public void EquipArtifact(int itemID, int slotIndex, OnResult result)
    {
        // Same offline handling as EquipMyticqe for artifacts.
        if (!IsOnLine)
        {
            ServerManager.Network.SetOfflineFunc(
                p =>
                {
                    UIManager.ShowWaitMessage(false);

                    UnequipItem(eItemType.Artifact, slotIndex - 1);
                    EquipItem(ItemManager.GetItem(itemID), slotIndex - 1);

                    if (result != null)
                        result(null, true);
                }
            );
        }

        UIManager.ShowWaitMessage(true);
        ServerManager.Network.EquipArtifact(m_PlayerID, itemID, slotIndex,
            p =>
            {
                UIManager.ShowWaitMessage(false);
                var lp = p as CustomNetwork.ITEMLIST;
                if (p.ERROR == 0 && lp.list != null)
                {
                    SyncArtifactInfo(lp.list, true);
                }
                CommonPacketHandler(p, result);
            }
        );
    }

    public void UpgradeStance(int itemID, OnResult result)
    {
        // Same offline registration as BuyStance; on success the reply's list replaces the owned
        // stances.
        if (!IsOnLine)
        {
            ServerManager.Network.SetOfflineFunc(
                p =>
                {
                    UIManager.ShowWaitMessage(false);

                    p.Set(p.GetSendingObject(), null);
                    m_OfflinePackets.Add(p);

                    if (result != null)
                        result(null, true);
                }
            );
        }

        UIManager.ShowWaitMessage(true);
        ServerManager.Network.UpgradeStance(m_PlayerID, itemID,
            p =>
            {
                UIManager.ShowWaitMessage(false);
                var lp = p as CustomNetwork.ITEMLIST;
                if (p.ERROR == 0 && lp.list != null)
                {
                    SyncStanceInfo(lp.list, true);
                }
                CommonPacketHandler(p, result);
            }
        );
    }

    public void UpgradeMyticqe(int itemID, int priceType, float fFactor, OnResult result)
    {
        // The list is synced only when the upgrade field is nonzero; the common handler still runs
        // in every case.
        ServerManager.Network.UpgradeMystique(m_PlayerID, itemID, priceType, fFactor.ToString(),
            p =>
            {
                var lp = p as CustomNetwork.UPGRADEITEM;

                if (p.ERROR == 0 && lp.list != null && lp.upgrade != 0)
                {
                    SyncMysticqueInfo(lp.list, true);
                }
                CommonPacketHandler(p, result);
            }
        );
    }

    public void UpgradeArtifact(int itemID, int priceType, float fFactor, OnResult result)
    {
        // After success the artifact is looked up in ItemManager.m_Artifacts by itemID and, at
        // full enchant, an EnchantFull mission is reported.
        ServerManager.Network.UpgradeArtifact(m_PlayerID, itemID, priceType, fFactor.ToString(),
            p =>
            {
                var lp = p as CustomNetwork.UPGRADEITEM;
                if (p.ERROR == 0)
                {
                    if (lp.list != null && lp.upgrade != 0)
                    {
                        SyncArtifactInfo(lp.list, true);
                    }
                    var artifact = ItemManager.m_Artifacts[itemID];
                    if (artifact.IsFullEnchant)
                    {
                        MissionManager.Instance.CheckOutGameMission(MissionManager.eMissionType2.EnchantFull,
                            artifact.m_Info);
                    }
                }
                CommonPacketHandler(p, result);
            }
        );
    }

    public void SellArtifact(int itemID, OnResult result)
    {
        // On success the reply list replaces the owned artifacts.
        UIManager.ShowWaitMessage(true);
        ServerManager.Network.SellArtifact(m_PlayerID, itemID,
            p =>
            {
                UIManager.ShowWaitMessage(false);
                var lp = p as CustomNetwork.ITEMLIST;
                if (p.ERROR == 0 && lp.list != null)
                {
                    SyncArtifactInfo(lp.list, true);
                }
                CommonPacketHandler(p, result);
            }
        );
    }

    public bool EnterGame(OnResult result)
    {
        // Guests start without spending stamina or sending a request.
        if (IsGuest == true)
        {
            if (result != null)
                result(null, true);
            return true;
        }

        // Debug mode bypasses the stamina and stage checks.
        if (DebugMode.instance.isDebug == true || CanEnter())
        {
            // Survival sends stage 0. Stage mode sends wave + 1 and marks it; hard mode then adds
            // the normal stage count, so wave 2 with 30 normal stages marks 3 and sends 33.
            int stageID = 0;
            if ((GameMode.IsSuvival == false))
            {
                stageID = Config.Instance.wave + 1;
                if (GameMode.IsHard)
                {
                    m_iMarkedStageIndex_Hard = stageID;
                    stageID += Config.m_Stages.Count;
                }
                else
                    m_iMarkedStageIndex_Nomal = stageID;
            }

            int playFriendID = (m_PlayFriend != null) ? m_PlayFriend.m_iUserID : 0;


            // Off the online login type, the registered callback spends stamina, counts it in
            // offline stock and saves. GameStart is still issued afterwards.
            UIManager.ShowWaitMessage(true, true);
            if (IsOffLine)
            {
                ServerManager.Network.SetOfflineFunc(
                    p =>
                    {
                        UIManager.ShowWaitMessage(false);

                        ConsumeStamina();

                        m_OfflineStock.UsingStamina++;
                        m_OfflineStock.bHaveStock = true;
                        PlayerInfo.Save();

                        if (result != null)
                            result(null, true);
                    }
                );
            }
            ServerManager.Network.GameStart(m_PlayerID, stageID, StoreItemManager.Instance.GetUseItemList(), playFriendID,
                p =>
                {
                    UIManager.ShowWaitMessage(false);

                    if (p.ERROR == 0)
                    {
                        CustomNetwork.GAMESTART gp = p as CustomNetwork.GAMESTART;

                        // Stamina is spent only after the server accepts, and the play code is
                        // kept for GameResult and ContinueGame.
                        ConsumeStamina();

                        m_PlayCode = gp.playCode;

                        // Updates the matching friend entry in place with the returned data.
                        if (gp.friend != null)
                        {
                            foreach (var fInfo in m_FriendInfos)
                            {
                                if (fInfo.m_iUserID == gp.friend.userID)
                                {
                                    fInfo.Set(gp.friend);
                                    break;
                                }
                            }
                        }
                    }

                    CommonPacketHandler(p, result);
                }
            );

            // Returns true once the request is issued, before the reply arrives.
            return true;
        }

        return false;
    }

    public void GameResult(OnResult resultFunc)
    {
        // Guests skip result handling and return to the splash scene.
        if (IsGuest == true)
        {
            Application.LoadLevel("SplashScene01");
            return;
        }

        int stageID = (GameMode.IsSuvival ? 0 : Config.Instance.wave + 1);

        // A loss gives level 0 and survival keeps 1. A win grades by clear count including this
        // one: with thresholds 1, 3 and 5 and two earlier clears, the count 3 gives level 2; below
        // the first threshold the stored level is kept.
        int iLevel = 1;
        if (GameMode.IsSuvival == false)
        {
            if (GameManager.Instance.GameWin == true)
            {
                ClearStageInfo info = GetClearStageInfo(stageID);
                int clearLevel = 0;
                int clearCount = 0;
                if (info != null)
                {
                    clearLevel = info.isClear;
                    clearCount = info.clearCount;
                }

                clearCount++;

                iLevel = clearLevel;

                StageInfo stageInfo = GameMode.IsHard ? Config.m_HardStages[stageID - 1] : Config.m_Stages[stageID - 1];

                if (clearCount >= stageInfo.gradeReward3Count) iLevel = 3;
                else if (clearCount >= stageInfo.gradeReward2Count) iLevel = 2;
                else if (clearCount >= stageInfo.gradeReward1Count) iLevel = 1;

                //before showing clear reward result screen, decide stage reward level
                RewardManager.Instance.StageRewardLevel = iLevel;


                float lifefactor = 1.0f;
                // HP at or above 90% of max gives 1.4, at or below 30% gives 1.0, otherwise 1.2:
                // with max 100 and 95 left, RewardMoney 500 becomes 700.
                StatInfo stat = SkillManager.Instance.CalculatePassiveStat();
                if (stat.m_fLife * 0.9 <= GameManager.Instance.m_Hero.Life)
                    lifefactor = 1.4f;
                else if (stat.m_fLife * 0.3 >= GameManager.Instance.m_Hero.Life)
                    lifefactor = 1.0f;
                else
                    lifefactor = 1.2f;

                RewardManager.Instance.RewardLifeFactor = lifefactor;
                RewardManager.Instance.RewardMoney = (int)(RewardManager.Instance.RewardMoney * lifefactor);
            }
            else
            {
                iLevel = 0;
            }
        }

        //클리어시 보상 결정
        RewardManager.Instance.Execute();


        UIManager.ShowWaitMessage(true);

        // Experience is zeroed during the survival tutorial.
        int exp = RewardManager.Instance.RewardExp;
        if (TutorialUICustom.Instance.m_bSuvival && GameMode.IsSuvival)
            exp = 0;

        int iPerfect = 0;
        if (RewardManager.Instance.IsAllPerfect == true)
            iPerfect = 1;

        // Off the online login type the reward is applied locally at once; the GameResult request
        // is still issued afterwards.
        if (IsOffLine)
        {
            ServerManager.Network.SetOfflineFunc(
                p =>
                {
                    UIManager.ShowWaitMessage(false);
                }
            );

            ProcessOfflineResult(resultFunc);
        }

        ServerManager.Network.GameResult(m_PlayerID, m_PlayCode,
            exp,
            RewardManager.Instance.RewardMoney,
            RewardManager.Instance.RewardScore,
            GameManager.Instance.m_iMaxComboCount,
            iLevel,
            iPerfect,
            GameManager.Instance.GetDealCode,
            GameManager.Instance.isVideoReborn,
            p =>
            {
                UIManager.ShowWaitMessage(false);

                var resultPacket = p as CustomNetwork.GAMERESULT;

                // On success the play code and friend are cleared, boosters synced and progress
                // recorded before the common handler runs.
                if (p.ERROR == 0)
                {
                    m_PlayCode = 0;
                    m_PlayFriend = null;

                    if (resultPacket.items != null)
                    {
                        SyncBoosterItemInfo(resultPacket.items, true);
                    }

                    ProcessGameResult();
                }

                CommonPacketHandler(p, resultFunc);
            }
        );
    }

    void ProcessGameResult()
    {
        // Records a stage clear only for a stage-mode win, then pushes kill, pick, star or
        // survival score, and perfect progress to achievements.
        int perfectCnt = 0;
        if (RewardManager.Instance.IsAllPerfect == true)
            perfectCnt = 1;

        if (GameMode.IsSuvival == false)
        {
            if (GameManager.Instance.GameWin == true)
                Instance.AddClearedStage(Config.Instance.wave + 1, RewardManager.Instance.StageRewardLevel, RewardManager.Instance.RewardScore, perfectCnt);
        }

        AchieveManager.AddAchievementStep(AchieveManager.eType.Kill, AchieveManager.KillCount);
        AchieveManager.AddAchievementStep(AchieveManager.eType.KillNormal, AchieveManager.KillNormal);
        AchieveManager.AddAchievementStep(AchieveManager.eType.KillColour, AchieveManager.KillColour);
        AchieveManager.AddAchievementStep(AchieveManager.eType.KillBrawler, AchieveManager.KillBrawler);
        AchieveManager.AddAchievementStep(AchieveManager.eType.PickWeapon, AchieveManager.PickWeaponCount);

        if (GameMode.IsSuvival == false)
        {
            // Stars are the sum of clear levels in the current stage list.
            int iStarCount = GetStarCount();
            AchieveManager.SetAchievementStep(AchieveManager.eType.Star, iStarCount);
        }
        else
        {
            AchieveManager.SetAchievementStep(AchieveManager.eType.SurvivalScore, RewardManager.Instance.RewardScore);
        }

        if (RewardManager.Instance.IsAllPerfect == true)
            AchieveManager.AddAchievementStep(AchieveManager.eType.Perfect, 1);

        AchieveManager.SendAchieveProgress();
    }

	
	
    void ProcessOfflineResult(OnResult resultFunc)
    {
        // Builds the grade reward first, while the stage's clear record is still the old one.
        CustomNetwork.GAMERESULT offlineRsult = CreateOfflineReward();

        // Losses are counted per stage number (wave + 1) for the next upload.
        if (!GameManager.Instance.GameWin)
        {
            int curStage = Config.Instance.wave + 1;
            if (m_FailStages.ContainsKey(curStage))
                m_FailStages[curStage]++;
            else
                m_FailStages[curStage] = 1;
        }

        // Stock records only RewardMoney and RewardExp, not the grade or stage rewards added
        // below.
        m_OfflineStock.bHaveStock = true;
        m_OfflineStock.PlayCount++;
        m_OfflineStock.Money += RewardManager.Instance.RewardMoney;
        m_OfflineStock.Exp += RewardManager.Instance.RewardExp;

        int endMoney = RewardManager.Instance.RewardMoney;
        int endExp = RewardManager.Instance.RewardExp;
                
        // Money and exp grade rewards add to the payout; item rewards go straight into the
        // inventory with a new local id.
        foreach (var reward in offlineRsult.gradeReward)
        {
            if (reward.type == (int)UIAtlasManager.eType.Money)
                endMoney += reward.amount;
            else if (reward.type == (int)UIAtlasManager.eType.Exp)
                endExp += reward.amount;
            else if (reward.type == (int)UIAtlasManager.eType.Item)
                ItemManager.AddItem(Instance.NewItem(reward.itemID.ToString()));
        }

        //If player lose, gettable money and exp will be half.
        int rewardDivide = (GameManager.Instance.GameWin) ? 1 : 2;
        // Stage table reward values are added, halved on a loss with integer division: RewardMoney
        // 100, grade reward 50 and rewardValue1 300 give 450 on a win; a loss has no grade reward
        // and gives 100 + 150 = 250.
        List<StageInfo> info = GameMode.IsHard ? Config.m_HardStages : Config.m_Stages;
        endMoney += info[Config.Instance.wave].rewardValue1 / rewardDivide;
        endExp += info[Config.Instance.wave].rewardValue2 / rewardDivide;

        // AddMoney and AddExp each save, and Save below writes again after achievements.
        AddMoney(endMoney);
        AddExp(endExp);

        ProcessGameResult();

        Save();

        if (resultFunc != null)
            resultFunc(offlineRsult, true);
    }

    CustomNetwork.GAMERESULT CreateOfflineReward()
    {
        CustomNetwork.GAMERESULT reward = new CustomNetwork.GAMERESULT();

        reward.ERROR = 0;
        // A grade reward exists only for a win whose stage has no record yet or whose stored clear
        // level differs from the current reward level.
        if (GameManager.Instance.GameWin)
        {
            int curStage = Config.Instance.wave + 1;
            ClearStageInfo curStageInfo = GetClearStageInfo(curStage);
            StageInfo info = GameMode.IsHard ? Config.m_HardStages[curStage-1] : Config.m_Stages[curStage - 1];
            int curRewardLvl = RewardManager.Instance.StageRewardLevel;

            if (curStageInfo == null || curStageInfo.isClear != curRewardLvl)
            {
                reward.gradeReward = new CustomNetwork.GameResultGradeReward[1];
                reward.gradeReward[0] = new CustomNetwork.GameResultGradeReward();
                // Level 1 picks the first reward, 2 the second, and any other value, 3 included,
                // the third.
                string rewardType = 1 == curRewardLvl ? info.gradeRewardType1 : 2 == curRewardLvl ? info.gradeRewardType2 : info.gradeRewardType3;
                int rewardValue = 1 == curRewardLvl ? info.gradeRewardValue1 : 2 == curRewardLvl ? info.gradeRewardValue2 : info.gradeRewardValue3;

                // Table names are mapped to enum names before parsing; a name that matches no
                // UIAtlasManager.eType member makes Enum.Parse throw.
                if (rewardType == "LotteryPoint")
                    rewardType = "PresentPoint";
                else if (rewardType == "Gold")
                    rewardType = "Money";
                reward.gradeReward[0].type = (int)(UIAtlasManager.eType)Enum.Parse(typeof (UIAtlasManager.eType), rewardType);
                // For an Item reward the table value is the item id and the amount is 1.
                reward.gradeReward[0].amount = (rewardType == "Item") ? 1 : rewardValue;
                reward.gradeReward[0].itemID = (rewardType == "Item") ? rewardValue : 0;
            }
        }


        // An empty array instead of null lets ProcessOfflineResult loop over it without a check.
        if (reward.gradeReward == null)
            reward.gradeReward = new CustomNetwork.GameResultGradeReward[0];

        return reward;
    }

    public void Mission(int _mission, float fFactor, OnResult resultFunc)
    {
        // Passes the result straight through the common handler.
        UIManager.ShowWaitMessage(true);
        ServerManager.Network.Mission(m_PlayerID, _mission, fFactor.ToString(),
            p =>
            {
                UIManager.ShowWaitMessage(false);

                CommonPacketHandler(p, resultFunc);
            }
        );
    }

    public void MessageList(OnResult resultFunc)
    {
        UIManager.ShowWaitMessage(true);
        ServerManager.Network.MessageList(m_PlayerID,
            p =>
            {
                UIManager.ShowWaitMessage(false);

                CommonPacketHandler(p, resultFunc);
            }
        );
    }

    public void MessageReceive(int MessageID, OnResult resultFunc)
    {
        UIManager.ShowWaitMessage(true);
        ServerManager.Network.MessageReceive(m_PlayerID, MessageID,
            p =>
            {
                UIManager.ShowWaitMessage(false);
                var lp = p as CustomNetwork.MESSAGELISTRECEIVE;
                if (p.ERROR == 0 && lp.items != null)
                {
                    SyncBoosterItemInfo(lp.items, true);
                }
                CommonPacketHandler(p, resultFunc);
            }
        );
    }

    public void MessageReceiveAll(OnResult resultFunc)
    {
        UIManager.ShowWaitMessage(true);
        ServerManager.Network.MessageReceiveAll(m_PlayerID,
            p =>
            {
                UIManager.ShowWaitMessage(false);
                var lp = p as CustomNetwork.MESSAGELISTRECEIVE;
                if (p.ERROR == 0 && lp.items != null)
                {
                    SyncBoosterItemInfo(lp.items, true);
                }
                CommonPacketHandler(p, resultFunc);
            }
        );
    }

    //리그 리스트 에디트 뷰를 위해 마이 포인트, 리그 등급, 유저 리스트를 받아온다.
    public void RankingList(OnResult resultFunc)
    {
        if (IsGuest)
        {
            // Guests get a fixed two-entry ranking built locally, with success false.
            CustomNetwork.RANKLIST guestList = new CustomNetwork.RANKLIST();
            guestList.my = new CustomNetwork.RankInfo(){rank=1, userID=-1, nickname = "me", score = 1000};
            guestList.league = new CustomNetwork.LeagueInfo() { grade = 1 };
            guestList.lastLeague = guestList.league;
            guestList.ranking = new CustomNetwork.RankInfo[] { guestList.my, new CustomNetwork.RankInfo() { rank = 2, userID = -1, nickname = "unknown"}} ;
            if (resultFunc != null)
                resultFunc(guestList, false);
        }
        else
        {
            ServerManager.Network.RankingList(m_PlayerID,
                p =>
                {
                    CommonPacketHandler(p, resultFunc);
                }
            );
        }
    }

    void BuildFriendList(CustomNetwork.FriendInfo[] infos, List<UserSimpleInfo> dest)
    {
        // Refills the given list object in place, so any holder of that list sees the new entries.
        dest.Clear();
        
        foreach (var info in infos)
        {
            dest.Add(new UserSimpleInfo(info));
        }
    }

    public void FriendList(OnResult resultFunc)
    {
        ServerManager.Network.FriendList(m_PlayerID,
            p =>
            {
                if (p.ERROR == 0)
                {
                    // On success both the friend list and the pending request list are rebuilt.
                    CustomNetwork.FRIENDLIST flp = p as CustomNetwork.FRIENDLIST;

                    BuildFriendList(flp.friends, m_FriendInfos);
                    BuildFriendList(flp.waitings, m_FriendRequestInfos);
                }

                CommonPacketHandler(p, resultFunc);
            }
        );
    }

    public void FriendSuggest(OnResult resultFunc)
    {
        ServerManager.Network.FriendSuggest(m_PlayerID,
            p =>
            {
                if (p.ERROR == 0)
                {
                    CustomNetwork.FRIENDFINDLIST flp = p as CustomNetwork.FRIENDFINDLIST;

                    BuildFriendList(flp.users, m_FriendFindInfos);
                }

                CommonPacketHandler(p, resultFunc);
            }
        );
    }

    public void FriendFind(string keyword, OnResult resultFunc)
    {
        ServerManager.Network.FriendFind(m_PlayerID, keyword,
            p =>
            {
                if (p.ERROR == 0)
                {
                    CustomNetwork.FRIENDFINDLIST flp = p as CustomNetwork.FRIENDFINDLIST;

                    BuildFriendList(flp.users, m_FriendFindInfos);
                }

                CommonPacketHandler(p, resultFunc);
            }
        );
    }

    public void FriendDelete(int friendID, OnResult resultFunc)
    {
        ServerManager.Network.FriendDelete(m_PlayerID, friendID,
            p =>
            {
                CommonPacketHandler(p, resultFunc);
            }
        );
    }

    public void FriendGift(int friendID, OnResult resultFunc)
    {
        ServerManager.Network.FriendGift(m_PlayerID, friendID,
            p =>
            {
                CommonPacketHandler(p, resultFunc);
            }
        );
    }

    public void FriendRequestAdmit(int friendID, OnResult resultFunc)
    {
        ServerManager.Network.FriendRequestAdmit(m_PlayerID, friendID,
            p =>
            {
                CommonPacketHandler(p, resultFunc);
            }
        );
    }

    public void FriendRequest(int friendID, OnResult resultFunc)
    {
        ServerManager.Network.FriendRequest(m_PlayerID, friendID,
            p =>
            {
                CommonPacketHandler(p, resultFunc);
            }
        );
    }

    public void RequestUserDetailInfo(int detailUserID, PlayerInfo.OnResult resultFunc)
    {
        ServerManager.Network.RequestUserDetailInfo(m_PlayerID, detailUserID,
            p =>
            {
                CommonPacketHandler(p, resultFunc);
            }
        );
    }

    public bool IsShowClearReward()
    {
        // wave is the zero-based table index; the record is found through wave + 1. True while the
        // clear count is at or below the third grade threshold; a record for the current stage is
        // expected.
        int stageID = Config.Instance.wave;

        List<StageInfo> info = new List<StageInfo>();
        if (GameMode.IsHard)
            info = Config.m_HardStages;
        else
            info = Config.m_Stages;

        int curClearedCount = GetCurrentClearStageInfo().clearCount;
        return curClearedCount <= info[stageID].gradeReward3Count;
    }

    #endregion

    public ClearStageInfo GetClearStageInfo(int iNum)
    {
        // Applies the hard offset before searching the current alias list; returns null when
        // nothing matches or the alias is unset.
        if (GameMode.IsHard)
            iNum = Config.m_Stages.Count + iNum;
        if (m_ClearedStages != null)
        {
            foreach (var info in m_ClearedStages)
            {
                if (info.stageID == iNum)
                    return info;
            }
        }

        return null;
    }

    public ClearStageInfo GetCurrentClearStageInfo()
    {
        // Converts the zero-based wave to the one-based stage number.
        int stageID = Config.Instance.wave;

        return GetClearStageInfo(stageID + 1 );
    }

    public int GetStarCount()
    {
        int res = 0;

        // Sums clear levels across the list the alias points at, so the result depends on which
        // mode set it last.
        foreach (ClearStageInfo csi in m_ClearedStages)
        {
            res += csi.isClear;
        }
        return res;
    }

    public void BuyTreasureInventory(OnResult resultFunc)
    {
        ServerManager.Network.BuyTreasureInventory(m_PlayerID,
            p =>
            {
                CommonPacketHandler(p, resultFunc);
            }
        );
    }

    public void GiveVideoCoin(OnResult resultFunc)
    {
        ServerManager.Network.GiveVideoCoin(m_PlayerID,
            p =>
            {
                CommonPacketHandler(p, resultFunc);
            }
        );
    }

    public void ChangeNickname(string nick, OnResult resultFunc)
    {
        // The offline callback sets the name locally and saves; online the name changes only on
        // success, and the request is issued in either case.
        if (!Instance.IsOnLine)
        {
            ServerManager.Network.SetOfflineFunc(
                p =>
                {
                    m_Nickname = nick;
                    Save();
                    if (resultFunc != null)
                        resultFunc(null, true);

                }
            );
        }
        ServerManager.Network.ChangeNickname(m_PlayerID, nick,
        p =>
        {
            if (p.ERROR == 0)
            {
                m_Nickname = nick;
            }

            CommonPacketHandler(p, resultFunc);
        });
    }

    public void BuyBooster(int itemID , OnResult result)
    {
        // On success the reply's list replaces the booster inventory and refreshes the store UI.
        UIManager.ShowWaitMessage(true);
        ServerManager.Network.BuyBooster(m_PlayerID, itemID,
            p =>
            {
                UIManager.ShowWaitMessage(false);

                var lp = p as CustomNetwork.BOOSTERITEMLIST;
                if (p.ERROR == 0 && lp.list != null)
                {
                    SyncBoosterItemInfo(lp.list, true);
                }
                CommonPacketHandler(p, result);
            }
        );
    }

    public void Lottery(OnResult result)
    {
        UIManager.ShowWaitMessage(true);
        ServerManager.Network.Lottery(m_PlayerID,
            p =>
            {
                UIManager.ShowWaitMessage(false);

                var lp = p as CustomNetwork.LOTTERY;
                // Boosters are synced without refreshing the store UI.
                if (p.ERROR == 0 && lp.items != null)
                {
                    SyncBoosterItemInfo(lp.items, false);
                }
                CommonPacketHandler(p, result);
            }
        );
    }

    public void Tutorial(int tutorial, OnResult result)
    {
        // Offline callback only hides the wait message and reports success; the reply of the
        // request may carry a mystique list to sync.
        if (!IsOnLine)
        {
            ServerManager.Network.SetOfflineFunc(
                p =>
                {
                    UIManager.ShowWaitMessage(false);

                    if (result != null)
                        result(null, true);
                }
            );
        }

        ServerManager.Network.Tutorial(m_PlayerID, tutorial,
            p =>
            {
                var lp = p as CustomNetwork.TUTORIAL;
                if (p.ERROR == 0 && lp.list != null)
                {
                    SyncMysticqueInfo(lp.list, true);
                }
                CommonPacketHandler(p, result);
            }
        );
    }

    public void CharacterList(OnResult result)
    {
        ServerManager.Network.CharacterList(m_PlayerID,
            p =>
            {
                var lp = p as CustomNetwork.ITEMLIST;
                if (p.ERROR == 0)
                {
                    // Flags a new stance in the lobby UI when the server list is longer than the
                    // local one, before the sync replaces it.
                    if (lp.list != null && m_StanceInfos.Count < lp.list.Length)
                        UI_OPMainLobby_Character.Instance.m_bNewStance = true;
                    if (lp.list != null)
                    {
                        SyncStanceInfo(lp.list, true);
                    }
                }
                CommonPacketHandler(p, result);
            }
        );
    }

    public void SkillList(OnResult result)
    {
        ServerManager.Network.SkillList(m_PlayerID,
            p =>
            {
                var lp = p as CustomNetwork.ITEMLIST;
                if (p.ERROR == 0 && lp.list != null)
                {
                    // Same new-item check for mystiques, followed by the mystique achievement
                    // check.
                    if(m_MystiqueInfos.Count < lp.list.Length)
                        UI_OPMainLobby_Character.Instance.m_bNewMystique = true;
                    SyncMysticqueInfo(lp.list, true);
                    AchieveManager.CheckAchievements(AchieveManager.eType.Mystique);
                }
                CommonPacketHandler(p, result);
            }
        );
    }

    public void TreasureList(OnResult result)
    {
        ServerManager.Network.TreasureList(m_PlayerID,
            p =>
            {
                var lp = p as CustomNetwork.ITEMLIST;
                if (p.ERROR == 0 && lp.list != null)
                {
                    // Same new-item check for artifacts, followed by the artifact achievement
                    // check.
                    if (m_ArtifactInfos.Count < lp.list.Length)
                        UI_OPMainLobby_Character.Instance.m_bNewAritfact = true;
                    SyncArtifactInfo(lp.list, true);
                    AchieveManager.CheckAchievements(AchieveManager.eType.Artifact);
                }
                CommonPacketHandler(p, result);
            }
        );
    }

    public void BuyShopItem(int iItemID, OnResult resultFunc)
    {
        UIManager.ShowWaitMessage(true);
        ServerManager.Network.BuyShopItem(m_PlayerID, iItemID,
            p =>
            {
                UIManager.ShowWaitMessage(false);

                CommonPacketHandler(p, resultFunc);

                // Saves after the common handler has copied the new balances.
                Save();
            }
        );
    }

    public void UnlockStageCashOpen(int iAchievementID, bool bCash, OnResult resultFunc)
    {
        UIManager.ShowWaitMessage(true);
        ServerManager.Network.UnlockAchievement(m_PlayerID, iAchievementID, bCash,
            p =>
            {
                UIManager.ShowWaitMessage(false);

                // Achievement unlock reply; on success the achievement list is rebuilt from it.
                var np = p as CustomNetwork.ACHIEVEMENT;
                if (p.ERROR == 0)
                {
                    SyncAchievment(np.achievements);
                }
                CommonPacketHandler(p, resultFunc);
            }
        );
    }

    //로그인 전까지 서버에서 받아올 정보들 확인하기 위해서 호출합니다.
    public void Lobby(OnResult resultFunc)
    {
        // Off the online login type the callback runs at once with a null packet and true.
        if (!IsOnLine)
        {
            if (resultFunc != null)
                resultFunc(null, true);

            return;
        }

      ServerManager.Network.Lobby(m_PlayerID,
        p =>
        {
          var lp = p as CustomNetwork.LOBBY;
          if (p.ERROR == 0)
          {
            // Lobby counters are applied first, then missions, which arrive with every lobby call.
            if (lp != null)
            {
              SyncLobbyInfo(lp);
            }
            if (lp.missions != null)
            {
              //MissionPacket comes every login
              SyncMissionInfo(lp.missions);
            }
          }
          CommonPacketHandler(p, resultFunc);
        }
      );
    }

    public void BuyShopItem(string productIdentify, string transactionIdentifier, string base64EncodedTransactionReceipt, string signature, OnResult resultFunc)
    {
        UIManager.ShowWaitMessage(true);
        ServerManager.Network.BuyPurchaseItem(m_PlayerID, productIdentify, transactionIdentifier, base64EncodedTransactionReceipt, signature,
            p =>
            {
                UIManager.ShowWaitMessage(false);

                // Error -504 is treated like success; the product's count rises by one and the
                // ad-free and stamina-free flags are updated as at login.
                if (p.ERROR == 0 || p.ERROR == -504)// -504 is already buying
                {
                    GameInfo.ShopInfo shopInfo = Array.Find<GameInfo.ShopInfo>(GameInfo.m_ShopInfoTable,
                        new System.Predicate<GameInfo.ShopInfo>(delegate(GameInfo.ShopInfo obj) { return obj.productID == productIdentify; }));
                    if (shopInfo != null)
                    {
                        shopInfo.count += 1;

                        Util.DebugLog("Buy Item : " + shopInfo.productType + ", Count : " + shopInfo.count);

                        if (shopInfo.productID == "adfree" && shopInfo.count > 0)
                            isAdFree = true;
                        if (shopInfo.productID == "staminafree" && shopInfo.count > 0)
                            isStaminaFree = true;

                        if (shopInfo.productID == "adfreei" && shopInfo.count > 0)
                            isAdFree = true;
                        if (shopInfo.productID == "staminafreei" && shopInfo.count > 0)
                            isStaminaFree = true;
                    }
                }
                CommonPacketHandler(p, resultFunc);
            }
        );
    }

    public void SendPushID(string gcmID)
    {
        // Online only, with no callback.
        if (!IsOnLine)
            return;
        ServerManager.Network.PushID(m_PlayerID, gcmID, null);
    }

    public void ContinueGame(OnResult resultFunc)
    {
        UIManager.ShowWaitMessage(true);
        // Continues the running game identified by m_PlayCode.
        ServerManager.Network.Continue(m_PlayerID, m_PlayCode,
            p =>
            {
                UIManager.ShowWaitMessage(false);

                CommonPacketHandler(p, resultFunc);
            }
        );
    }

    public void Achievement(Dictionary<string, int> dicAchieve, OnResult resultFunc)
    {
        // Off the online login type it returns without calling the callback.
        if (!IsOnLine)
            return;
        ServerManager.Network.Achievement(m_PlayerID, dicAchieve,
            p =>
            {
                var lp = p as CustomNetwork.ACHIEVEMENT;
                if (p.ERROR == 0)
                {
                    SyncAchievment(lp.achievements);
                }
                CommonPacketHandler(p, resultFunc);
            }
        );
    }

    public void AchievementReward(int id, OnResult resultFunc)
    {
        UIManager.ShowWaitMessage(true);
        // On success the reply's achievement list replaces the local one.
        ServerManager.Network.AchievementReward(m_PlayerID, id , 
            p =>
            {
                UIManager.ShowWaitMessage(false);

                var lp = p as CustomNetwork.ACHIEVEMENT;
                if (p.ERROR == 0)
                {
                    SyncAchievment(lp.achievements);
                }
                CommonPacketHandler(p, resultFunc);
            }
        );
    }

    public void CheckVersion(OnResult resultFunc)
    {
        UIManager.ShowWaitMessage(true);
        // Bypasses CommonPacketHandler, so no shared fields are copied from the reply.
        ServerManager.Network.CheckVersion(
            p =>
            {
                UIManager.ShowWaitMessage(false);

                if (resultFunc != null)
                    resultFunc(p, p.ERROR == 0);
            }
        );
    }

	public void GetGameServerUrl(string email, OnResult resultFunc)
	{
		// Off the online login type it calls resultFunc directly with an empty BaseUrl and true,
		// without a null check on the callback.
		if (!PlayerInfo.Instance.IsOnLine)
        {
            resultFunc(new CustomNetwork.BaseUrl(), true);
            return;
        }
        UIManager.ShowWaitMessage(true);
        ServerManager.Network.GetGameServerUrl(email,
            p =>
            {
                UIManager.ShowWaitMessage(false);
                if (resultFunc != null)
                    resultFunc(p, p.ERROR == 0);
            }
        );
    }

    public void SendInviteFriend(string friendID, OnResult resultFunc)
    {
    }
}
