// Stand-in for the game's HTTP server: keeps accounts and each user's state in memory and answers the client's requests
// (POST <base>/<Command> with a JSON body) with the JSON its packets read. Prices, rewards and the gacha's draw are the game's
// tables' (Tables), read here or as the request carries them (start kit, reward box and lottery pools, shop products, achievements).
using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Net;
using System.Net.Sockets;
using System.Text;
using System.Text.Json;
using System.Threading;

namespace GameServer
{
	/// <summary>
	/// Answers each POST on a background thread by its path's last segment, running Handle under
	/// one lock so requests are applied one at a time to the in-memory users. Start picks the port,
	/// where 0 probes a free one, and reads the GAME_SERVER_* environment settings. While
	/// maintenance lasts every command gets error -10000. CheckVersion, GetGameServerUrl, Join and
	/// Login need no user, while the rest look up userID, and the friend commands also look up
	/// friendID. Successful replies mostly carry the user's State plus extra fields, and bad JSON
	/// or missing table keys give error -1.
	/// </summary>
	public class Server
	{
		public const int Version = 20;
		static readonly string[] RewardTypes = { "Money", "Cash", "Stamina", "Mystique", "Stance", "Artifact" };
		static readonly JsonSerializerOptions s_Json = new JsonSerializerOptions { IncludeFields = true };

		HttpListener m_Listener;
		Thread m_Thread;
		readonly object m_Lock = new object();
		readonly List<User> m_Users = new List<User>();
		readonly HashSet<string> m_Transactions = new HashSet<string>();
		readonly Random m_Random = new Random();
		// What the server sends at login and its maintenance, from the settings read at start (README).
		string m_Notice, m_BannerURL, m_BannerLink;
		int[] m_Special;	// a shop item's id, more amount and more percent
		bool m_DailyEvent;
		DateTime m_MaintenanceEnd;
		public int Days;	// how many days the server's calendar is ahead of today (a test moves it on)

		public string Url { get; private set; }

		// port 0 takes a free one.
		public void Start(int port)
		{
			if (port == 0)
			{
				TcpListener probe = new TcpListener(IPAddress.Loopback, 0);
				probe.Start();
				port = ((IPEndPoint)probe.LocalEndpoint).Port;
				probe.Stop();
			}
			Url = "http://127.0.0.1:" + port + "/";
			m_Notice = Setting("NOTICE");
			m_BannerURL = Setting("BANNER");
			m_BannerLink = Setting("BANNER_LINK");
			m_Special = Setting("SPECIAL").Split(':').Select(e => int.TryParse(e, out int n) ? n : 0).Concat(new int[3]).Take(3).ToArray();
			m_DailyEvent = Setting("DAILY_EVENT") == "1";
			m_MaintenanceEnd = DateTime.Now.AddSeconds(int.TryParse(Setting("MAINTENANCE"), out int seconds) ? seconds : 0);
			m_Listener = new HttpListener();
			m_Listener.Prefixes.Add(Url);
			m_Listener.Start();
			m_Thread = new Thread(Loop) { IsBackground = true };
			m_Thread.Start();
		}

		static string Setting(string name) { return Environment.GetEnvironmentVariable("GAME_SERVER_" + name) ?? string.Empty; }

		public void Stop()
		{
			m_Listener.Close();
			m_Thread.Join();
		}

		void Loop()
		{
			while (m_Listener.IsListening)
			{
				HttpListenerContext ctx;
				try { ctx = m_Listener.GetContext(); }
				catch (Exception) { return; }
				string body;
				try { body = new StreamReader(ctx.Request.InputStream, Encoding.UTF8).ReadToEnd(); }
				catch (ObjectDisposedException) { return; }
				Dictionary<string, object> answer;
				try
				{
					using (JsonDocument doc = JsonDocument.Parse(body.Length == 0 ? "{}" : body))
						lock (m_Lock)
							answer = Handle(ctx.Request.Url.AbsolutePath.Trim('/').Split('/').Last(), doc.RootElement);
				}
				catch (Exception e) when (e is JsonException || e is KeyNotFoundException || e is InvalidOperationException || e is FormatException)
				{
					answer = Err(-1, "Bad request: " + e.Message);
				}
				byte[] bytes = Encoding.UTF8.GetBytes(JsonSerializer.Serialize(answer, s_Json));
				try
				{
					ctx.Response.ContentType = "application/json";
					ctx.Response.ContentLength64 = bytes.Length;
					ctx.Response.OutputStream.Write(bytes, 0, bytes.Length);
					ctx.Response.Close();
				}
				catch (Exception e) when (e is ObjectDisposedException || e is InvalidOperationException) { return; }	// stopped while answering
				catch (HttpListenerException) { }	// the client went away
			}
		}

		static Dictionary<string, object> Err(int code, string message)
		{
			return new Dictionary<string, object>() { { "ERROR", code }, { "ERROR_MESSAGE", Uri.EscapeDataString(message) } };
		}

		static int I(JsonElement req, string name)
		{
			JsonElement e;
			if (!req.TryGetProperty(name, out e)) return 0;
			return Num(e);
		}

		// Numbers as the game's tables hold them: a number, a numeric string, or a bool.
		static int Num(JsonElement e)
		{
			switch (e.ValueKind)
			{
				case JsonValueKind.Number: return (int)e.GetDouble();
				case JsonValueKind.String: double d; return double.TryParse(e.GetString(), System.Globalization.NumberStyles.Float, System.Globalization.CultureInfo.InvariantCulture, out d) ? (int)d : 0;
				case JsonValueKind.True: return 1;
				default: return 0;
			}
		}

		static float F(JsonElement req, string name)
		{
			float f;
			return float.TryParse(S(req, name), System.Globalization.NumberStyles.Float, System.Globalization.CultureInfo.InvariantCulture, out f) ? f : 1f;
		}

		static string S(JsonElement req, string name)
		{
			JsonElement e;
			if (!req.TryGetProperty(name, out e) || e.ValueKind == JsonValueKind.Null) return null;
			return e.ValueKind == JsonValueKind.String ? e.GetString() : e.GetRawText();
		}

		static JsonElement[] Arr(JsonElement req, string name)
		{
			JsonElement e;
			if (!req.TryGetProperty(name, out e) || e.ValueKind != JsonValueKind.Array) return new JsonElement[0];
			return e.EnumerateArray().ToArray();
		}

		User Find(int id) { return m_Users.Find(u => u.id == id); }

		// The user's wallet and counters, sent with every answer for a known user.
		static Dictionary<string, object> State(User u)
		{
			u.Regen();
			return new Dictionary<string, object>() {
				{ "ERROR", 0 }, { "money", u.money }, { "cash", u.cash }, { "heart", u.heart },
				{ "heartTimeSeconds", u.heart >= User.MaxHeart ? 0 : User.HeartSeconds - (int)(DateTime.Now - u.heartTime).TotalSeconds },
				{ "exp", u.exp }, { "level", u.level }, { "lotteryPoint", u.lotteryPoint }, { "lotteryHighCoupon", u.lotteryHighCoupon },
				{ "lotteryCoupon", u.lotteryCoupon }, { "vipRemainSeconds", 0 } };
		}

		static int Ago(DateTime t) { return t == DateTime.MinValue ? 0 : (int)(DateTime.Now - t).TotalSeconds; }

		static Item[] EquippedItems(List<Item> list) { return list.Where(e => e.s != 0).OrderBy(e => e.s).ToArray(); }

		object FriendInfo(User me, User u)
		{
			DateTime gift;
			return new {
				userID = u.id, nickname = u.nickname, score = u.bestScore, level = u.level, loginDateTime = Ago(u.loginTime),
				recentMessageDateTime = me.giftTimes.TryGetValue(u.id, out gift) ? Ago(gift) : 86400, playDateTime = Ago(u.playTime),
				character = u.Equipped(u.characters, 1), skills = EquippedItems(u.skills), treasures = EquippedItems(u.treasures) };
		}

		static bool Pay(User u, int currency, long price)
		{
			// currency: 0 money, 1 cash, 2 lottery point
			long have = currency == 0 ? u.money : currency == 1 ? u.cash : u.lotteryPoint;
			if (have < price) return false;
			if (currency == 0) u.money -= price; else if (currency == 1) u.cash -= price; else u.lotteryPoint -= (int)price;
			return true;
		}

		static Dictionary<string, object> With(Dictionary<string, object> d, params object[] keyValues)
		{
			for (int i = 0; i < keyValues.Length; i += 2)
				d[(string)keyValues[i]] = keyValues[i + 1];
			return d;
		}

		// A price from the game's tables: that column of the item's row (Item.csv by index), or of the booster's row (SuvivalItem.csv by position).
		static int Price(string table, int index, string column)
		{
			Dictionary<string, string> row = table == "SuvivalItem" ? Tables.Rows(table).ElementAtOrDefault(index) : Tables.Row(table, index);
			int price;
			return row != null && int.TryParse(row[column], out price) ? price : 0;
		}

		// Applies a reward of the game's reward types (UIAtlasManager's Money, Cash, Stamina, Mystique, Stance, Artifact, PresentPoint);
		// an item reward is one of the item table's items of that type the user may still get. Returns the item's index, or 0.
		static int Give(User u, int type, int amount)
		{
			if (type == 0) u.money += amount;
			else if (type == 1) u.cash += amount;
			else if (type == 2) u.heart += amount;
			else if (type == 6) u.lotteryPoint += amount;
			else if (type >= 3 && type <= 5)
			{
				string[] items = Tables.Rows("Item").Where(r => r["itemType"] == RewardTypes[type] && !Owned(u, r["index"])).Select(r => r["index"]).ToArray();
				if (items.Length > 0)
					return int.Parse(AddOwned(u, items[Random.Shared.Next(items.Length)]).o);
			}
			return 0;
		}

		// A stance or mystique is had once; artifacts may repeat.
		static bool Owned(User u, string index)
		{
			return Tables.Row("Item", int.Parse(index))["itemType"] != "Artifact" && u.characters.Concat(u.skills).Any(e => e.o == index);
		}

		// Adds the item of that index to the user's list of its type.
		static Item AddOwned(User u, string index)
		{
			string type = Tables.Row("Item", int.Parse(index))["itemType"];
			return u.AddItem(type == "Stance" ? u.characters : type == "Mystique" ? u.skills : u.treasures, index);
		}

		// A shop product's contents: its amount of its type, or a package's parts as UICashPackagePopup reads them
		// ("Money 10000,Cash 100,Item 1,Booster4 3"; package 301's Item part is every stance).
		static void GiveProduct(User u, JsonElement shop)
		{
			string type = S(shop, "productType") ?? string.Empty;
			if (type != "Package")
			{
				Give(u, Array.IndexOf(RewardTypes, type), I(shop, "amount") + I(shop, "moreAmount"));
				return;
			}
			foreach (string[] part in (S(shop, "amount") ?? string.Empty).Replace("\"", string.Empty).Split(',').Select(c => c.Trim().Split(' ')).Where(c => c.Length == 2))
			{
				int count = int.Parse(part[1]), booster;
				if (int.TryParse(part[0].Replace("Booster", string.Empty), out booster))
					u.boosters[booster] = u.boosters.GetValueOrDefault(booster) + count;
				else if (part[0] == "Item")
					foreach (string index in I(shop, "itemID") == 301 ? Tables.Rows("Item").Where(r => r["itemType"] == "Stance").Select(r => r["index"]) : new[] { part[1] })
					{
						if (!Owned(u, index)) AddOwned(u, index);
					}
				else
					Give(u, Array.IndexOf(RewardTypes, part[0]), count);
			}
		}

		// Picks one of the request's {type, count} possibilities and gives it.
		object PickReward(User u, JsonElement[] pool)
		{
			if (pool.Length == 0) return new { type = 0, amount = 0, itemID = 0 };
			JsonElement e = pool[m_Random.Next(pool.Length)];
			int type = Array.IndexOf(RewardTypes, S(e, "type"));
			int amount = I(e, "count");
			int itemID = Give(u, type, amount);
			return new { type = Math.Max(type, 0), amount = amount, itemID = itemID };
		}

		// The stage table's row of a played stage: hard stages are numbered after the normal ones.
		static Dictionary<string, string> StageRow(int stageID)
		{
			int normal = Tables.Rows("Stage").Count;
			return stageID > normal ? Tables.Row("HardStage", stageID - normal) : Tables.Row("Stage", stageID);
		}

		// Pays a stage's grade reward as the stage table says (gradeRewardType/Value of that grade), in the game's reward types.
		static object GradeReward(User u, int stageID, int grade)
		{
			Dictionary<string, string> stage = StageRow(stageID);
			string type = stage["gradeRewardType" + grade];
			int value = int.Parse(stage["gradeRewardValue" + grade]);
			// UIAtlasManager.eType: Money, Cash, Stamina, Item (Mystique), Stance, Artifact, PresentPoint
			if (type == "Item")
			{
				AddOwned(u, value.ToString());
				return new { type = Array.IndexOf(RewardTypes, Tables.Row("Item", value)["itemType"]), amount = 1, itemID = value };
			}
			int index = type == "Gold" ? 0 : type == "LotteryPoint" ? 6 : Math.Max(0, Array.IndexOf(RewardTypes, type));
			Give(u, index, value);
			return new { type = index, amount = value, itemID = 0 };
		}

		object Achievements(User u, JsonElement req)
		{
			List<object> list = new List<object>();
			foreach (JsonElement e in Arr(req, "table"))
			{
				int index = I(e, "index");
				int p;
				u.achieveProgress.TryGetValue(S(e, "type") ?? string.Empty, out p);
				list.Add(new { a = index, p = p, r = u.achieveRewarded.Contains(index) ? 1 : 0 });
			}
			return list;
		}

		// The gacha's pick from the game's item table: mystiques and artifacts weighted by their gatchaRate (0: never drawn);
		// the advanced draw (grade 2) gives grade A and S only.
		public static Dictionary<string, string> Draw(int grade, Random random)
		{
			List<Dictionary<string, string>> pool = Tables.Rows("Item").Where(r => (r["itemType"] == "Mystique" || r["itemType"] == "Artifact")
				&& int.Parse(r["gatchaRate"]) > 0 && (grade != 2 || r["grade"] == "A" || r["grade"] == "S")).ToList();
			int pick = random.Next(pool.Sum(r => int.Parse(r["gatchaRate"])));
			return pool.FirstOrDefault(r => (pick -= int.Parse(r["gatchaRate"])) < 0);
		}

		// The day's missions: every mission row (no platform id) of the game's achievement table, handed out anew each day.
		static object Missions(User u)
		{
			if (u.missionDay != DateTime.Today)
			{
				u.missionDay = DateTime.Today;
				u.missions = Tables.Rows("Achievement").Where(r => r["id"].Length == 0).Select(r => new Mission() { m = u.nextItem++, i = int.Parse(r["index"]) }).ToList();
			}
			return u.missions;
		}

		// What a stage played offline paid by the game's Stage table: each new clear its rewards, each fail half, each new grade its grade reward.
		static void PayOfflineStage(User u, Stage st, JsonElement c)
		{
			Dictionary<string, string> row = StageRow(st.i);
			if (row == null) return;
			int clears = Math.Max(0, I(c, "clearCount") - st.cc), fails = I(c, "failCount");
			u.money += clears * int.Parse(row["rewardValue1"]) + fails * (int.Parse(row["rewardValue1"]) / 2);
			u.AddExp(clears * int.Parse(row["rewardValue2"]) + fails * (int.Parse(row["rewardValue2"]) / 2));
			for (int g = st.c + 1; g <= I(c, "isClear") && g <= 3; g++)
				GradeReward(u, st.i, g);
		}

		object Boosters(User u) { return u.boosters.Where(b => b.Value > 0).Select(b => new { instantItemID = b.Key, randomItemID = 0, amount = b.Value }).ToArray(); }

		Dictionary<string, object> Handle(string command, JsonElement req)
		{
			int maintenance = (int)Math.Ceiling((m_MaintenanceEnd - DateTime.Now).TotalSeconds);
			if (maintenance > 0)
				return With(Err(-10000, "Server maintenance"), "maintenanceTime", maintenance);
			switch (command)
			{
				case "CheckVersion":
					return With(new Dictionary<string, object>() { { "ERROR", 0 } }, "version", Version, "packageURL", string.Empty, "maintenanceTime", 0);
				case "GetGameServerUrl":
					return With(new Dictionary<string, object>() { { "ERROR", 0 } }, "baseurl", Url.Substring("http://".Length));
				case "Join":
				{
					string email = S(req, "email"), pw = S(req, "password");
					if (string.IsNullOrEmpty(email) || string.IsNullOrEmpty(pw)) return Err(-103, "Email and password are needed");
					if (m_Users.Exists(e => e.email == email)) return Err(-104, "This email is already joined");
					User u = new User() { id = m_Users.Count + 1, email = email, password = pw, money = I(req, "startGold"), cash = I(req, "startCash"), heart = req.TryGetProperty("startStamina", out _) ? I(req, "startStamina") : User.MaxHeart };
					u.AddItem(u.characters, "1").s = 1;
					if (!string.IsNullOrEmpty(S(req, "startSkill"))) u.AddItem(u.skills, S(req, "startSkill"));
					if (!string.IsNullOrEmpty(S(req, "startArtifact"))) u.AddItem(u.treasures, S(req, "startArtifact"));
					m_Users.Add(u);
					return With(State(u), "userID", u.id);
				}
				case "Login":
				{
					User u = m_Users.Find(e => e.email == S(req, "email"));
					if (u == null) return Err(-101, "Unknown user");
					if (u.password != S(req, "password")) return Err(-102, "Wrong password");
					JsonElement off;
					if (req.TryGetProperty("offlineInfo", out off) && off.ValueKind == JsonValueKind.Object)
					{
						u.money += I(off, "money");
						u.cash += I(off, "cash");
						u.AddExp(I(off, "exp"));
						u.heart = Math.Max(0, u.heart - I(off, "usingStamina"));
						u.tutorial = Math.Max(u.tutorial, I(off, "tutorial"));
						foreach (JsonElement c in Arr(off, "clearedStage"))
						{
							int id = I(c, "stageID");
							Stage st;
							if (!u.stages.TryGetValue(id, out st)) u.stages[id] = st = new Stage() { i = id };
							PayOfflineStage(u, st, c);
							st.c = Math.Max(st.c, I(c, "isClear"));
							st.cc = Math.Max(st.cc, I(c, "clearCount"));
							st.s = Math.Max(st.s, I(c, "bestScore"));
							st.p = Math.Max(st.p, I(c, "isPerfect"));
						}
					}
					u.loginTime = DateTime.Now;
					bool attend = u.attendanceDay != DateTime.Today.AddDays(Days);
					if (attend)
					{
						u.attendanceDay = DateTime.Today.AddDays(Days);
						u.attendanceCount++;
						// the day's reward of the game's attendance table
						List<Dictionary<string, string>> days = Tables.Rows("Attend");
						Dictionary<string, string> day = days[(u.attendanceCount - 1) % days.Count];
						string type = day["type"];
						int value = int.Parse(day["value"]);
						if (type.StartsWith("Booster")) u.boosters[int.Parse(type.Substring(7))] = u.boosters.GetValueOrDefault(int.Parse(type.Substring(7))) + value;
						else Give(u, Array.IndexOf(RewardTypes, type), value);
					}
					object[] shop = u.shopCounts.Keys.Union(m_Special[0] == 0 ? new int[0] : new[] { m_Special[0] }).Select(i => new { i = i,
						ma = i == m_Special[0] ? m_Special[1] : 0, mp = i == m_Special[0] ? m_Special[2] : 0, c = u.shopCounts.GetValueOrDefault(i), p = Tables.Row("Shop", i)?["productID"] ?? string.Empty }).ToArray();
					return With(State(u), "userID", u.id, "nickname", u.nickname, "notice", m_Notice, "bannerImageURL", m_BannerURL, "bannerLinkURL", m_BannerLink,
						"bannerID", m_BannerURL.Length == 0 ? 0 : 1, "tutorial", u.tutorial,
						"messsagecount", u.messages.Count, "skillSlot", u.skillSlot, "treasureSlot", u.treasureSlot, "treasureInventory", u.treasureInventory,
						"development", 0, "daliyEventActive", m_DailyEvent, "attendanceReward", attend ? 1 : 0, "attendanceCount", u.attendanceCount,
						"attendanceDays", 7 - (u.attendanceCount - 1) % 7 - 1, "league", new { grade = 1 }, "characters", u.characters, "skills", u.skills,
						"treasures", u.treasures, "missions", Missions(u), "stages", u.stages.Values.ToArray(), "items", Boosters(u),
						"shop", shop);
				}
			}

			User me = Find(I(req, "userID"));
			if (me == null) return Err(-101, "Unknown user");
			switch (command)
			{
				case "Lobby":
					return With(State(me), "messageCount", me.messages.Count, "friendRequestCount", me.waitings.Count, "missions", Missions(me));
				case "PushID":
					me.pushID = S(req, "pushID");
					return State(me);
				case "ChangeNickname":
				{
					string nick = S(req, "nickname");
					if (string.IsNullOrEmpty(nick)) return Err(-105, "Nickname is empty");
					if (m_Users.Exists(e => e != me && e.nickname == nick)) return Err(-106, "Nickname is taken");
					me.nickname = nick;
					return State(me);
				}
				case "Tutorial":
					if (me.tutorial < 2 && I(req, "tutorial") >= 2)	// the stance tutorial's reward, from the game's Config table
					{
						me.money += Tables.Config("tutorial2GoldReward");
						me.cash += Tables.Config("tutorial2CashReward");
					}
					me.tutorial = Math.Max(me.tutorial, I(req, "tutorial"));
					return With(State(me), "tutorial", me.tutorial, "list", me.skills);
				case "CharacterList": return With(State(me), "list", me.characters);
				case "SkillList": return With(State(me), "list", me.skills);
				case "TreasureList": return With(State(me), "list", me.treasures);
				case "BuyStance":
				case "BuyMystique":
				{
					List<Item> list = command == "BuyStance" ? me.characters : me.skills;
					string index = I(req, "itemIndex").ToString();
					if (list.Exists(e => e.o == index)) return Err(-202, "Already owned");
					if (!Pay(me, 0, Price("Item", I(req, "itemIndex"), "price"))) return Err(-201, "Not enough money");
					me.AddItem(list, index);
					return With(State(me), "list", list);
				}
				case "EquipStance":
				case "EquipMystique":
				case "EquipArtifact":
				{
					List<Item> list = command == "EquipStance" ? me.characters : command == "EquipMystique" ? me.skills : me.treasures;
					int slot = command == "EquipStance" ? 1 : I(req, "slot");
					int slots = command == "EquipStance" ? 1 : command == "EquipMystique" ? me.skillSlot : me.treasureSlot;
					Item item = list.Find(e => e.i == I(req, "itemID"));
					if (item == null) return Err(-203, "No such item");
					if (slot < 1 || slot > slots) return Err(-204, "Slot is locked");
					foreach (Item e in list) if (e.s == slot || e == item) e.s = 0;
					item.s = slot;
					return With(State(me), "list", list);
				}
				case "UpgradeStance":
				case "UpgradeMystique":
				case "UpgradeArtifact":
				{
					List<Item> list = command == "UpgradeStance" ? me.characters : command == "UpgradeMystique" ? me.skills : me.treasures;
					Item item = list.Find(e => e.i == I(req, "itemID"));
					if (item == null) return Err(-203, "No such item");
					if (item.l >= 8) return Err(-205, "Fully enchanted");
					// a mystique's or artifact's enchant price comes from the game's item table, with the request
					long price = command == "UpgradeStance" ? Price("Item", int.Parse(item.o), "price") * item.l : (long)(I(req, "price") * F(req, "factor"));
					if (!Pay(me, 0, price)) return Err(-201, "Not enough money");
					item.l++;
					return With(State(me), "list", list, "upgrade", 1);
				}
				case "SellArtifact":
				{
					Item item = me.treasures.Find(e => e.i == I(req, "itemID"));
					if (item == null) return Err(-203, "No such item");
					me.treasures.Remove(item);
					me.money += Price("Item", int.Parse(item.o), "sellPrice");
					return With(State(me), "list", me.treasures);
				}
				case "BuyMystiqueSlot":
				case "BuyArtifactSlot":
				{
					bool skill = command == "BuyMystiqueSlot";
					int slot = I(req, "slot");
					if (slot != (skill ? me.skillSlot : me.treasureSlot) + 1 || slot > 3) return Err(-204, "Slot can't be opened");
					if (skill) me.skillSlot = slot; else me.treasureSlot = slot;
					return State(me);
				}
				case "BuyTreasureInventory":
					if (!Pay(me, 1, ((me.treasureInventory - 15) / 9 + 1) * 10)) return Err(-201, "Not enough cash");	// UIInventoryArtifact.BuySlot's price
					me.treasureInventory += 9;
					return With(State(me), "treasureInventory", me.treasureInventory);
				case "BuyArtifact":
				{
					int grade = I(req, "grade");
					Dictionary<string, string> row = Draw(grade, m_Random);
					if (row == null) return Err(-206, "Nothing to draw");
					string index = row["index"];
					bool isSkill = row["itemType"] == "Mystique";
					if (!isSkill && me.treasures.Count >= me.treasureInventory) return Err(-207, "Artifact inventory is full");
					// a draw again right after one (the result's retry) is 20% off, as UI_ShopItem_Buy.GetBuyMoney says
					float factor = grade != 10 && me.buyID != 0 && I(req, "buyID") == me.buyID ? F(req, "factor") + 0.8f - 1 : F(req, "factor");
					if (!Pay(me, grade == 1 ? 0 : grade == 2 ? 1 : 2, (long)(I(req, "price") * factor))) return Err(-201, "Not enough money");
					int itemID = 0;
					Item owned = isSkill ? me.skills.Find(e => e.o == index) : null;
					if (owned != null)
						owned.l = Math.Min(owned.l + 1, 8);	// "~ExistedSkillLevelUpCompleted"
					else
						itemID = me.AddItem(isSkill ? me.skills : me.treasures, index).i;
					me.buyID++;
					return With(State(me), "buyID", me.buyID, "itemID", itemID, "itemOriginalID", int.Parse(index));
				}
				case "Lottery":
				{
					if (!Pay(me, 2, I(req, "price"))) return Err(-201, "Not enough present points");
					object reward = PickReward(me, Arr(req, "rewards"));
					return With(State(me), "reward", reward, "items", Boosters(me));
				}
				case "BuyShopItem":
				{
					JsonElement shop;
					if (!req.TryGetProperty("shop", out shop) || shop.ValueKind != JsonValueKind.Object) return Err(-208, "No such product");
					if (!Pay(me, 1, I(shop, "price"))) return Err(-201, "Not enough cash");
					GiveProduct(me, shop);
					int id = I(req, "itemID");
					me.shopCounts[id] = me.shopCounts.GetValueOrDefault(id) + 1;
					return State(me);
				}
				case "BuyPurchaseItem":
				{
					JsonElement shop;
					if (!req.TryGetProperty("shop", out shop) || shop.ValueKind != JsonValueKind.Object) return Err(-208, "No such product");
					if (!m_Transactions.Add(S(req, "transactionID") ?? string.Empty)) return Err(-504, "Already bought");
					GiveProduct(me, shop);
					int id = I(shop, "itemID");
					me.shopCounts[id] = me.shopCounts.GetValueOrDefault(id) + 1;
					return State(me);
				}
				case "BuyBooster":
				{
					int id = I(req, "itemID");
					if (!Pay(me, 0, Price("SuvivalItem", id, "price"))) return Err(-201, "Not enough money");
					me.boosters[id] = me.boosters.GetValueOrDefault(id) + 1;
					return With(State(me), "list", Boosters(me));
				}
				case "GiveVideoCoin":
					me.money += 100;
					return State(me);
				case "GameStart":
				{
					me.Regen();
					if (me.heart <= 0) return Err(-209, "Not enough stamina");
					if (me.heart == User.MaxHeart) me.heartTime = DateTime.Now;
					me.heart--;
					foreach (JsonElement e in Arr(req, "items"))
					{
						int id = Num(e);
						if (me.boosters.GetValueOrDefault(id) > 0) me.boosters[id]--;
					}
					me.playCode = m_Random.Next(1, int.MaxValue);
					me.playStage = I(req, "stageID");
					User friend = me.friends.Contains(I(req, "friendID")) ? Find(I(req, "friendID")) : null;
					return With(State(me), "playCode", me.playCode, "friend", friend == null ? null : FriendInfo(me, friend));
				}
				case "Continue":
					if (me.playCode == 0 || me.playCode != I(req, "playCode")) return Err(-301, "No game is being played");
					if (!Pay(me, 1, Tables.Config("revivalPrice"))) return Err(-201, "Not enough cash");	// the game's revival price
					return State(me);
				case "GameResult":
				{
					if (me.playCode == 0 || me.playCode != I(req, "playCode")) return Err(-301, "No game is being played");
					me.playCode = 0;
					me.playTime = DateTime.Now;
					me.money += I(req, "money");
					me.AddExp(I(req, "exp"));
					int score = I(req, "score"), clear = I(req, "clear");
					List<object> gradeReward = new List<object>();
					if (me.playStage != 0)
					{
						// the stage's own money and exp (rewardValue1/2), half of them for a lost stage
						me.money += int.Parse(StageRow(me.playStage)["rewardValue1"]) / (clear > 0 ? 1 : 2);
						me.AddExp(int.Parse(StageRow(me.playStage)["rewardValue2"]) / (clear > 0 ? 1 : 2));
					}
					if (me.playStage == 0)
						me.bestScore = Math.Max(me.bestScore, score);
					else if (clear > 0)
					{
						Stage st;
						if (!me.stages.TryGetValue(me.playStage, out st)) me.stages[me.playStage] = st = new Stage() { i = me.playStage };
						if (clear > st.c)
						{
							gradeReward.Add(GradeReward(me, me.playStage, clear));
							st.c = clear;
						}
						st.cc++;
						st.s = Math.Max(st.s, score);
						st.p = Math.Max(st.p, I(req, "perfect"));
					}
					// the reward box opens only on a won stage while its clears are within gradeReward3Count (PlayerInfo.IsShowClearReward)
					bool box = me.playStage != 0 && clear > 0 && me.stages[me.playStage].cc <= int.Parse(StageRow(me.playStage)["gradeReward3Count"]);
					object reward = PickReward(me, box ? Arr(req, "rewards") : new JsonElement[0]);
					return With(State(me), "reward", reward, "gradeReward", gradeReward, "items", Boosters(me));
				}
				case "Mission":
				{
					Mission mission = me.missions.Find(e => e.m == I(req, "mission"));
					if (mission == null) return Err(-213, "No such mission");
					if (mission.c != 0) return Err(-212, "Already rewarded");
					Dictionary<string, string> row = Tables.Row("Achievement", mission.i);
					Give(me, Array.IndexOf(RewardTypes, row["rewardType"]), (int)(int.Parse(row["rewardValue"]) * F(req, "factor")));
					mission.c = 1;
					return State(me);
				}
				case "Achievement":
				{
					JsonElement progress;
					if (req.TryGetProperty("progress", out progress) && progress.ValueKind == JsonValueKind.Object)
						foreach (JsonProperty p in progress.EnumerateObject())
							me.achieveProgress[p.Name] = Math.Max(me.achieveProgress.GetValueOrDefault(p.Name), Num(p.Value));
					return With(State(me), "achievements", Achievements(me, req));
				}
				case "AchievementReward":
				case "UnlockAchievement":
				{
					int id = I(req, "achievementID");
					Dictionary<string, string> entry = Tables.Row("Achievement", id);	// the game's achievement table
					if (entry == null) return Err(-210, "No such achievement");
					string type = entry["type"];
					int step = int.Parse(entry["step"]);
					if (command == "AchievementReward")
					{
						if (me.achieveProgress.GetValueOrDefault(type) < step) return Err(-211, "Achievement is not done");
						if (!me.achieveRewarded.Add(id)) return Err(-212, "Already rewarded");
						Give(me, Array.IndexOf(RewardTypes, entry["rewardType"]), int.Parse(entry["rewardValue"]));
					}
					else
					{
						me.achieveProgress[type] = Math.Max(me.achieveProgress.GetValueOrDefault(type), step);
						me.achieveRewarded.Add(id);
					}
					return With(State(me), "achievements", Achievements(me, req));
				}
				case "MessageList":
					return With(State(me), "items", Boosters(me), "messages", me.messages);
				case "MessageReceive":
				case "MessageReceiveAll":
				{
					List<Message> taken = command == "MessageReceiveAll" ? new List<Message>(me.messages) : me.messages.FindAll(m => m.id == I(req, "messageID"));
					if (taken.Count == 0 && command == "MessageReceive") return Err(-401, "No such message");
					foreach (Message m in taken)
					{
						Give(me, m.type, m.amount);
						me.messages.Remove(m);
					}
					return With(State(me), "items", Boosters(me));
				}
				case "RankingList":
				{
					List<User> order = m_Users.OrderByDescending(e => e.bestScore).ThenBy(e => e.id).ToList();
					Func<User, object> rank = e => new { rank = order.IndexOf(e) + 1, userID = e.id, nickname = e.nickname, score = e.bestScore, level = e.level, character = e.Equipped(e.characters, 1) };
					return With(new Dictionary<string, object>() { { "ERROR", 0 } }, "my", rank(me), "league", new { grade = 1 }, "lastLeague", new { grade = 1 },
						"ranking", order.Take(50).Select(rank).ToArray());
				}
				case "FriendList":
					return With(new Dictionary<string, object>() { { "ERROR", 0 } }, "friends", me.friends.Select(Find).Select(e => FriendInfo(me, e)).ToArray(),
						"waitings", me.waitings.Select(Find).Select(e => FriendInfo(me, e)).ToArray());
				case "FriendSuggest":
				case "FriendFind":
				{
					string key = command == "FriendFind" ? S(req, "keyword") ?? string.Empty : string.Empty;
					IEnumerable<User> users = m_Users.Where(e => e != me && !me.friends.Contains(e.id) &&
						(e.nickname.Contains(key, StringComparison.OrdinalIgnoreCase) || e.email.Contains(key, StringComparison.OrdinalIgnoreCase)));
					return With(new Dictionary<string, object>() { { "ERROR", 0 } }, "users", users.Take(10).Select(e => FriendInfo(me, e)).ToArray());
				}
			}

			User other = Find(I(req, "friendID"));
			if (other == null && command.StartsWith("Friend")) return Err(-101, "Unknown user");
			switch (command)
			{
				case "FriendDelete":
					me.friends.Remove(other.id); other.friends.Remove(me.id);
					me.waitings.Remove(other.id); other.waitings.Remove(me.id);
					return State(me);
				case "FriendGift":
					if (!me.friends.Contains(other.id)) return Err(-403, "Not a friend");
					me.giftTimes[other.id] = DateTime.Now;
					other.messages.Add(new Message() { id = other.messages.Count == 0 ? 1 : other.messages.Max(m => m.id) + 1, type = 2, amount = 1, fromID = me.id });
					return State(me);
				case "FriendRequest":
					if (other == me || me.friends.Contains(other.id)) return Err(-402, "Already a friend");
					if (me.waitings.Contains(other.id)) goto case "FriendRequestAdmit";
					other.waitings.Add(me.id);
					return State(me);
				case "FriendRequestAdmit":
					if (!me.waitings.Remove(other.id)) return Err(-404, "No such friend request");
					me.friends.Add(other.id); other.friends.Add(me.id);
					other.waitings.Remove(me.id);
					return State(me);
				case "UserDetailInfo":
				{
					User u = Find(I(req, "detailUserID"));
					if (u == null) return Err(-101, "Unknown user");
					return With(new Dictionary<string, object>() { { "ERROR", 0 } }, "detail", new { nickname = u.nickname, level = u.level, leagueGrade = 1,
						character = u.Equipped(u.characters, 1), skills = EquippedItems(u.skills), treasures = EquippedItems(u.treasures) });
				}
			}
			return Err(-2, "Unknown command " + command);
		}
	}
}
