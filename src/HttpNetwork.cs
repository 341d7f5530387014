/*
 * Sends each game request to the server as an HTTP POST of JSON and decodes the reply into a
 * packet object for the caller. Each public request method calls Send with a command name, a
 * packet type and alternating key/value pairs. Send serializes those pairs, builds the packet, and
 * then either hands it to the offline function or starts the Request coroutine. Request waits on
 * the packet's WWW, whose URL is the base url plus the command. Packet.Receive then copies the
 * reply's matching JSON properties into the packet's public fields and invokes the callback.
 */
using UnityEngine;
using System;
using System.Collections;
using System.Collections.Generic;
using System.Reflection;
using System.Text;
using System.Text.Json;
using CustomNetwork;

// The game's HTTP client: one method a request; each sends its JSON through WWW and decodes the answer into its packet.
// Where the server needs the game's tables (start kit, draw pools, prices, achievements) the request carries them.
public class HttpNetwork : MonoBehaviour
{
	/// <summary>
	/// Shared by every HttpNetwork instance; while it is true, Send never starts a web request.
	/// </summary>
	public static bool offlineMode = false;

	/// <summary>
	/// IncludeFields makes System.Text.Json write the public fields of the tables being sent and
	/// fill packet fields when decoding replies; without it, fields are skipped both ways.
	/// </summary>
	static JsonSerializerOptions s_Json = new JsonSerializerOptions { IncludeFields = true };
	static Dictionary<string, string> s_Headers = new Dictionary<string, string>() { { "Content-Type", "application/json" } };

	/// <summary>
	/// Empty until SetBaseUrl is called, so a request built before that goes to the bare command
	/// name.
	/// </summary>
	string m_BaseUrl = string.Empty;
	/// <summary>
	/// Serves one request only. Send takes it and clears it whether or not offlineMode is on, so
	/// one set while online is dropped by the next request.
	/// </summary>
	Action<Packet> m_OfflineFunc;

	public class Packet
	{
		/// <summary>
		/// Stays 0 unless the reply sets it; it becomes -1 for a transport error or offline mode,
		/// and -2 when the reply is not valid JSON.
		/// </summary>
		public int ERROR;
		public string ERROR_MESSAGE;		// url-encoded by the server

		public string m_url;			// the command; sent to the network's base url at the time of sending
		public object objectToSend;

		internal HttpNetwork m_Network;
		Action<Packet> m_Callback;
		WWW m_WWW;

		public string DECODED_ERROR_MESSAGE
		{
			// Unescaping makes errors that Receive escapes locally read the same as escaped server
			// messages; "Offline" unescapes to itself.
			get { return string.IsNullOrEmpty(ERROR_MESSAGE) ? string.Empty : Uri.UnescapeDataString(ERROR_MESSAGE); }
		}

		public string LOCALIZED_ERROR_MESSAGE
		{
			get { return Locale.Get(DECODED_ERROR_MESSAGE); }
		}

		public object GetSendingObject()
		{
			return objectToSend;
		}

		public void Set(object sendObject, Action<Packet> callback)
		{
			objectToSend = sendObject;
			m_Callback = callback;
		}

		public WWW GetWWW()
		{
			// Built lazily on first use, which happens inside Request, so the base url in effect
			// at that moment is the one used.
			if (m_WWW == null)
				RebuildWWW();
			return m_WWW;
		}

		public void RebuildWWW()
		{
			// objectToSend must be the JSON string that Send stores, or this cast throws.
			// m_Network must also be set first, as Send does, or building the url fails.
			m_WWW = new WWW(m_Network.m_BaseUrl + m_url, Encoding.UTF8.GetBytes((string)objectToSend), s_Headers);
		}

		// Fills this packet's fields from the answer, then calls back.
		internal void Receive(WWW www)
		{
			// A non-empty error means the transfer failed, so the body is not parsed and ERROR
			// becomes -1.
			if (!string.IsNullOrEmpty(www.error))
			{
				ERROR = -1;
				// Escaped so that DECODED_ERROR_MESSAGE can unescape it the same way as a server
				// message.
				ERROR_MESSAGE = Uri.EscapeDataString(www.error);
			}
			else
			{
				try
				{
					using (JsonDocument doc = JsonDocument.Parse(www.text))
					{
						// Reflects over the runtime type's public fields, so a subclass's fields
						// are filled too. A field is set only when the reply has a property with
						// exactly its name (case-sensitive); other fields keep their values. For
						// example, {"ERROR":3} sets only ERROR to 3.
						foreach (FieldInfo f in GetType().GetFields())
						{
							JsonElement e;
							if (doc.RootElement.TryGetProperty(f.Name, out e))
								f.SetValue(this, e.Deserialize(f.FieldType, s_Json));
						}
					}
				}
				catch (JsonException ex)
				{
					ERROR = -2;
					ERROR_MESSAGE = Uri.EscapeDataString(ex.Message);
				}
			}
			// Runs on success and on both error paths, so callers tell outcomes apart by ERROR
			// rather than by a separate failure call.
			if (m_Callback != null)
				m_Callback(this);
		}
	}

	public void SetBaseUrl(string url)
	{
		m_BaseUrl = url;
	}

	// The next request goes to this function instead of the network while offlineMode is on.
	public void SetOfflineFunc(Action<Packet> func)
	{
		m_OfflineFunc = func;
	}

	void Send<T>(string command, Action<Packet> callback, params object[] keyValues) where T : Packet, new()
	{
		// keyValues alternates key then value, so ("userID", 7, "slot", 2) becomes
		// {"userID":7,"slot":2}. Every key must be a string. A repeated key keeps its last value,
		// and an odd count throws at keyValues[i + 1].
		Dictionary<string, object> send = new Dictionary<string, object>();
		for (int i = 0; i < keyValues.Length; i += 2)
			send[(string)keyValues[i]] = keyValues[i + 1];

		T p = new T();
		p.m_url = command;
		p.m_Network = this;
		p.Set(JsonSerializer.Serialize(send, s_Json), callback);

		// Read and cleared before the offlineMode check so that it serves exactly one request.
		Action<Packet> offlineFunc = m_OfflineFunc;
		m_OfflineFunc = null;
		if (offlineMode)
		{
			// The offline function takes over the whole answer, including calling back, through
			// the callback that Set already stored in the packet.
			if (offlineFunc != null)
				offlineFunc(p);
			else
			{
				// Without an offline function the request fails at once and synchronously, with
				// the same -1 code that a transport error gives.
				p.ERROR = -1;
				p.ERROR_MESSAGE = "Offline";
				if (callback != null)
					callback(p);
			}
			return;
		}
		StartCoroutine(Request(p));
	}

	IEnumerator Request(Packet p)
	{
		// Unity resumes this coroutine once the WWW finishes, and Receive then decodes the reply
		// on the main thread.
		WWW www = p.GetWWW();
		yield return www;
		p.Receive(www);
	}

	public void CheckVersion(Action<Packet> cb) { Send<CHECKVESION>("CheckVersion", cb); }
	public void GetGameServerUrl(string email, Action<Packet> cb) { Send<BaseUrl>("GetGameServerUrl", cb, "email", email); }
	public void Join(string email, string pw, Action<Packet> cb)
	{
		// Config.Instance is null until the tables load. In that case Join sends only the email
		// and password; otherwise it also sends the five start values.
		Config c = Config.Instance;	// the start kit, once the data is loaded
		if (c == null)
			Send<Packet>("Join", cb, "email", email, "password", pw);
		else
			Send<Packet>("Join", cb, "email", email, "password", pw, "startGold", c.startGold, "startCash", c.startCash,
				"startStamina", c.startStamina, "startSkill", c.startSkill, "startArtifact", c.startArtifact);
	}
	public void Login(string email, string pw, OfflineInfo offlineInfo, Action<Packet> cb) { Send<LOGIN>("Login", cb, "email", email, "password", pw, "offlineInfo", offlineInfo); }
	public void Lobby(int userID, Action<Packet> cb) { Send<LOBBY>("Lobby", cb, "userID", userID); }
	public void PushID(int userID, string pushID, Action<Packet> cb) { Send<Packet>("PushID", cb, "userID", userID, "pushID", pushID); }
	public void ChangeNickname(int userID, string nickname, Action<Packet> cb) { Send<Packet>("ChangeNickname", cb, "userID", userID, "nickname", nickname); }
	public void Tutorial(int userID, int tutorial, Action<Packet> cb) { Send<TUTORIAL>("Tutorial", cb, "userID", userID, "tutorial", tutorial); }

	public void CharacterList(int userID, Action<Packet> cb) { Send<ITEMLIST>("CharacterList", cb, "userID", userID); }
	public void SkillList(int userID, Action<Packet> cb) { Send<ITEMLIST>("SkillList", cb, "userID", userID); }
	public void TreasureList(int userID, Action<Packet> cb) { Send<ITEMLIST>("TreasureList", cb, "userID", userID); }
	public void BuyStance(int userID, int itemIndex, Action<Packet> cb) { Send<ITEMLIST>("BuyStance", cb, "userID", userID, "itemIndex", itemIndex); }
	public void BuyMystique(int userID, int itemIndex, Action<Packet> cb) { Send<ITEMLIST>("BuyMystique", cb, "userID", userID, "itemIndex", itemIndex); }
	public void EquipStance(int userID, int itemID, Action<Packet> cb) { Send<ITEMLIST>("EquipStance", cb, "userID", userID, "itemID", itemID); }
	public void EquipMystique(int userID, int itemID, int slot, Action<Packet> cb) { Send<ITEMLIST>("EquipMystique", cb, "userID", userID, "itemID", itemID, "slot", slot); }
	public void EquipArtifact(int userID, int itemID, int slot, Action<Packet> cb) { Send<ITEMLIST>("EquipArtifact", cb, "userID", userID, "itemID", itemID, "slot", slot); }
	public void UpgradeStance(int userID, int itemID, Action<Packet> cb) { Send<ITEMLIST>("UpgradeStance", cb, "userID", userID, "itemID", itemID); }
	/// <summary>
	/// price is the item's EnchantPrice, its table price times its current level, so price 100 at
	/// level 3 sends 300. The item must be in ItemManager, because GetItem returns null otherwise
	/// and this line throws before anything is sent.
	/// </summary>
	public void UpgradeMystique(int userID, int itemID, int priceType, string factor, Action<Packet> cb) { Send<UPGRADEITEM>("UpgradeMystique", cb, "userID", userID, "itemID", itemID, "priceType", priceType, "factor", factor, "price", ItemManager.GetItem(itemID).EnchantPrice); }
	public void UpgradeArtifact(int userID, int itemID, int priceType, string factor, Action<Packet> cb) { Send<UPGRADEITEM>("UpgradeArtifact", cb, "userID", userID, "itemID", itemID, "priceType", priceType, "factor", factor, "price", ItemManager.GetItem(itemID).EnchantPrice); }
	public void SellArtifact(int userID, int itemID, Action<Packet> cb) { Send<ITEMLIST>("SellArtifact", cb, "userID", userID, "itemID", itemID); }
	public void BuyMystiqueSlot(int userID, int slot, Action<Packet> cb) { Send<USERINFO>("BuyMystiqueSlot", cb, "userID", userID, "slot", slot); }
	public void BuyArtifactSlot(int userID, int slot, Action<Packet> cb) { Send<USERINFO>("BuyArtifactSlot", cb, "userID", userID, "slot", slot); }
	public void BuyTreasureInventory(int userID, Action<Packet> cb) { Send<BUYTREASUREINVEN>("BuyTreasureInventory", cb, "userID", userID); }

	public void BuyArtifact(int userID, int grade, int buyID, string factor, Action<Packet> cb)
	{
		// Grade 1 sends the normal price, grade 2 the rare price, and any other grade
		// usePresentPoint. The object cast lets the three branches differ in type. Unlike Join,
		// this needs Config.Instance to be loaded.
		object price = grade == 1 ? Config.Instance.normalArtifactBuyPrice : grade == 2 ? Config.Instance.rareArtifactBuyPrice : (object)Config.Instance.usePresentPoint;
		// The full mystique and artifact lists go along with the draw request.
		Send<GATCHA>("BuyArtifact", cb, "userID", userID, "grade", grade, "buyID", buyID, "factor", factor, "price", price,
			"skills", GameInfo.m_MystiqueList, "treasures", GameInfo.m_ArtifactList);
	}

	public void Lottery(int userID, Action<Packet> cb)
	{
		Send<LOTTERY>("Lottery", cb, "userID", userID, "price", Config.Instance.usePresentPoint, "rewards", GameInfo.m_GamblingTable["PresentBox"]);
	}

	public void BuyShopItem(int userID, int itemID, Action<Packet> cb)
	{
		// Array.Find gives null when no shop row has this itemID, and the request then carries
		// "shop": null.
		GameInfo.ShopInfo info = Array.Find(GameInfo.m_ShopInfoTable, e => e.itemID == itemID);
		Send<USERINFO>("BuyShopItem", cb, "userID", userID, "itemID", itemID, "shop", info);
	}

	public void BuyPurchaseItem(int userID, string productID, string transactionID, string receipt, string signature, Action<Packet> cb)
	{
		GameInfo.ShopInfo info = Array.Find(GameInfo.m_ShopInfoTable, e => e.productID == productID);
		Send<USERINFO>("BuyPurchaseItem", cb, "userID", userID, "productID", productID, "transactionID", transactionID, "receipt", receipt, "signature", signature, "shop", info);
	}

	public void BuyBooster(int userID, int itemID, Action<Packet> cb) { Send<BOOSTERITEMLIST>("BuyBooster", cb, "userID", userID, "itemID", itemID); }
	public void GiveVideoCoin(int userID, Action<Packet> cb) { Send<USERINFO>("GiveVideoCoin", cb, "userID", userID); }

	public void GameStart(int userID, int stageID, IEnumerable useItems, int friendID, Action<Packet> cb)
	{
		List<int> items = new List<int>();
		// Convert.ToInt32 accepts any numeric or numeric-string element; an element that can't be
		// converted throws before anything is sent.
		foreach (object o in useItems)
			items.Add(Convert.ToInt32(o));
		Send<GAMESTART>("GameStart", cb, "userID", userID, "stageID", stageID, "items", items, "friendID", friendID);
	}

	public void GameResult(int userID, int playCode, int exp, int money, int score, int maxCombo, int clear, int perfect, string dealCode, bool videoReborn, Action<Packet> cb)
	{
		Send<GAMERESULT>("GameResult", cb, "userID", userID, "playCode", playCode, "exp", exp, "money", money, "score", score, "maxCombo", maxCombo,
			"clear", clear, "perfect", perfect, "dealCode", dealCode, "videoReborn", videoReborn, "rewards", GameInfo.m_GamblingTable["Reward_Stage"]);
	}

	public void Continue(int userID, int playCode, Action<Packet> cb) { Send<USERINFO>("Continue", cb, "userID", userID, "playCode", playCode); }
	public void Mission(int userID, int mission, string factor, Action<Packet> cb) { Send<USERINFO>("Mission", cb, "userID", userID, "mission", mission, "factor", factor); }
	/// <summary>
	/// progress maps counter names to counts. The whole achievement table goes along, as it does in
	/// the other two achievement requests.
	/// </summary>
	public void Achievement(int userID, Dictionary<string, int> progress, Action<Packet> cb) { Send<ACHIEVEMENT>("Achievement", cb, "userID", userID, "progress", progress, "table", GameInfo.m_AchievementTable); }
	public void AchievementReward(int userID, int id, Action<Packet> cb) { Send<ACHIEVEMENT>("AchievementReward", cb, "userID", userID, "achievementID", id, "table", GameInfo.m_AchievementTable); }
	public void UnlockAchievement(int userID, int id, bool cash, Action<Packet> cb) { Send<ACHIEVEMENT>("UnlockAchievement", cb, "userID", userID, "achievementID", id, "cash", cash, "table", GameInfo.m_AchievementTable); }

	public void MessageList(int userID, Action<Packet> cb) { Send<MESSAGELISTRECEIVE>("MessageList", cb, "userID", userID); }
	public void MessageReceive(int userID, int messageID, Action<Packet> cb) { Send<MESSAGELISTRECEIVE>("MessageReceive", cb, "userID", userID, "messageID", messageID); }
	public void MessageReceiveAll(int userID, Action<Packet> cb) { Send<MESSAGELISTRECEIVE>("MessageReceiveAll", cb, "userID", userID); }
	public void RankingList(int userID, Action<Packet> cb) { Send<RANKLIST>("RankingList", cb, "userID", userID); }

	public void FriendList(int userID, Action<Packet> cb) { Send<FRIENDLIST>("FriendList", cb, "userID", userID); }
	public void FriendSuggest(int userID, Action<Packet> cb) { Send<FRIENDFINDLIST>("FriendSuggest", cb, "userID", userID); }
	public void FriendFind(int userID, string keyword, Action<Packet> cb) { Send<FRIENDFINDLIST>("FriendFind", cb, "userID", userID, "keyword", keyword); }
	public void FriendDelete(int userID, int friendID, Action<Packet> cb) { Send<Packet>("FriendDelete", cb, "userID", userID, "friendID", friendID); }
	public void FriendGift(int userID, int friendID, Action<Packet> cb) { Send<Packet>("FriendGift", cb, "userID", userID, "friendID", friendID); }
	public void FriendRequest(int userID, int friendID, Action<Packet> cb) { Send<Packet>("FriendRequest", cb, "userID", userID, "friendID", friendID); }
	public void FriendRequestAdmit(int userID, int friendID, Action<Packet> cb) { Send<Packet>("FriendRequestAdmit", cb, "userID", userID, "friendID", friendID); }
	/// <summary>
	/// The command differs from the method's name: the server sees UserDetailInfo.
	/// </summary>
	public void RequestUserDetailInfo(int userID, int detailUserID, Action<Packet> cb) { Send<USERDETAIL>("UserDetailInfo", cb, "userID", userID, "detailUserID", detailUserID); }
}
