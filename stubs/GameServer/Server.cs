// Stand-in for the game's HTTP server: keeps accounts and each user's state in memory and answers the client's requests
// (POST <base>/<Command> with a JSON body) with the JSON its packets read. Prices and rewards are the stand-in's own,
// except where the request carries the game's tables (start kit, draw pools, achievements).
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
	public class Server
	{
		public const int Version = 20;
		public const int ItemPrice = 1000, UpgradePrice = 500, SellPrice = 100, SlotPrice = 50, InvenPrice = 30, BoosterPrice = 100, ContinuePrice = 5;
		static readonly string[] RewardTypes = { "Money", "Cash", "Stamina", "Mystique", "Stance", "Artifact" };
		static readonly JsonSerializerOptions s_Json = new JsonSerializerOptions { IncludeFields = true };

		HttpListener m_Listener;
		Thread m_Thread;
		readonly object m_Lock = new object();
		readonly List<User> m_Users = new List<User>();
		readonly HashSet<string> m_Transactions = new HashSet<string>();
		readonly Random m_Random = new Random();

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
			m_Listener = new HttpListener();
			m_Listener.Prefixes.Add(Url);
			m_Listener.Start();
			m_Thread = new Thread(Loop) { IsBackground = true };
			m_Thread.Start();
		}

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
				catch (ObjectDisposedException) { return; }	// stopped while answering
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

		// Applies a reward of the game's reward types (UIAtlasManager's Money, Cash, Stamina ...).
		static void Give(User u, int type, int amount)
		{
			if (type == 0) u.money += amount;
			else if (type == 1) u.cash += amount;
			else if (type == 2) u.heart += amount;
		}

		// Picks one of the request's {type, count} possibilities and gives it.
		object PickReward(User u, JsonElement[] pool)
		{
			if (pool.Length == 0) return new { type = 0, amount = 0, itemID = 0 };
			JsonElement e = pool[m_Random.Next(pool.Length)];
			int type = Array.IndexOf(RewardTypes, S(e, "type"));
			int amount = I(e, "count");
			Give(u, type, amount);
			return new { type = Math.Max(type, 0), amount = amount, itemID = 0 };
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

		object Boosters(User u) { return u.boosters.Where(b => b.Value > 0).Select(b => new { instantItemID = b.Key, randomItemID = 0, amount = b.Value }).ToArray(); }

		Dictionary<string, object> Handle(string command, JsonElement req)
		{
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
							st.c = Math.Max(st.c, I(c, "isClear"));
							st.cc = Math.Max(st.cc, I(c, "clearCount"));
							st.s = Math.Max(st.s, I(c, "bestScore"));
							st.p = Math.Max(st.p, I(c, "isPerfect"));
						}
					}
					u.loginTime = DateTime.Now;
					bool attend = u.attendanceDay != DateTime.Today;
					if (attend) { u.attendanceDay = DateTime.Today; u.attendanceCount++; }
					return With(State(u), "userID", u.id, "nickname", u.nickname, "notice", string.Empty, "bannerID", 0, "tutorial", u.tutorial,
						"messsagecount", u.messages.Count, "skillSlot", u.skillSlot, "treasureSlot", u.treasureSlot, "treasureInventory", u.treasureInventory,
						"development", 0, "daliyEventActive", false, "attendanceReward", attend ? 1 : 0, "attendanceCount", u.attendanceCount,
						"attendanceDays", 7 - (u.attendanceCount - 1) % 7 - 1, "league", new { grade = 1 }, "characters", u.characters, "skills", u.skills,
						"treasures", u.treasures, "missions", new object[0], "stages", u.stages.Values.ToArray(), "items", Boosters(u),
						"shop", u.shopCounts.Select(s => new { i = s.Key, ma = 0, mp = 0, c = s.Value, p = string.Empty }).ToArray());
				}
			}

			User me = Find(I(req, "userID"));
			if (me == null) return Err(-101, "Unknown user");
			switch (command)
			{
				case "Lobby":
					return With(State(me), "messageCount", me.messages.Count, "friendRequestCount", me.waitings.Count, "missions", new object[0]);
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
						me.money += int.Parse(Tables.Rows("Config").First(r => r["name"] == "tutorial2GoldReward")["value"]);
						me.cash += int.Parse(Tables.Rows("Config").First(r => r["name"] == "tutorial2CashReward")["value"]);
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
					if (!Pay(me, 0, ItemPrice)) return Err(-201, "Not enough money");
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
					long price = command == "UpgradeStance" ? UpgradePrice * item.l : (long)(I(req, "price") * F(req, "factor"));
					if (!Pay(me, 0, price)) return Err(-201, "Not enough money");
					item.l++;
					return With(State(me), "list", list, "upgrade", 1);
				}
				case "SellArtifact":
				{
					Item item = me.treasures.Find(e => e.i == I(req, "itemID"));
					if (item == null) return Err(-203, "No such item");
					me.treasures.Remove(item);
					me.money += SellPrice * item.l;
					return With(State(me), "list", me.treasures);
				}
				case "BuyMystiqueSlot":
				case "BuyArtifactSlot":
				{
					bool skill = command == "BuyMystiqueSlot";
					int slot = I(req, "slot");
					if (slot != (skill ? me.skillSlot : me.treasureSlot) + 1 || slot > 3) return Err(-204, "Slot can't be opened");
					if (!Pay(me, 1, SlotPrice)) return Err(-201, "Not enough cash");
					if (skill) me.skillSlot = slot; else me.treasureSlot = slot;
					return State(me);
				}
				case "BuyTreasureInventory":
					if (!Pay(me, 1, InvenPrice)) return Err(-201, "Not enough cash");
					me.treasureInventory += 9;
					return With(State(me), "treasureInventory", me.treasureInventory);
				case "BuyArtifact":
				{
					int grade = I(req, "grade");
					JsonElement[] skills = Arr(req, "skills"), treasures = Arr(req, "treasures");
					if (skills.Length + treasures.Length == 0) return Err(-206, "Nothing to draw");
					int pick = m_Random.Next(skills.Length + treasures.Length);
					bool isSkill = pick < skills.Length;
					JsonElement picked = isSkill ? skills[pick] : treasures[pick - skills.Length];
					string index = picked.ValueKind == JsonValueKind.String ? picked.GetString() : picked.GetRawText();
					if (!isSkill && me.treasures.Count >= me.treasureInventory) return Err(-207, "Artifact inventory is full");
					if (!Pay(me, grade == 1 ? 0 : grade == 2 ? 1 : 2, (long)(I(req, "price") * F(req, "factor")))) return Err(-201, "Not enough money");
					int itemID = 0;
					if (!isSkill || !me.skills.Exists(e => e.o == index))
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
					int amount = I(shop, "amount") + I(shop, "moreAmount");
					string type = S(shop, "productType") ?? string.Empty;
					if (type.Contains("Stamina") || type.Contains("Heart")) me.heart += amount; else me.money += amount;
					int id = I(req, "itemID");
					me.shopCounts[id] = me.shopCounts.GetValueOrDefault(id) + 1;
					return State(me);
				}
				case "BuyPurchaseItem":
				{
					JsonElement shop;
					if (!req.TryGetProperty("shop", out shop) || shop.ValueKind != JsonValueKind.Object) return Err(-208, "No such product");
					if (!m_Transactions.Add(S(req, "transactionID") ?? string.Empty)) return Err(-504, "Already bought");
					me.cash += I(shop, "amount") + I(shop, "moreAmount");
					int id = I(shop, "itemID");
					me.shopCounts[id] = me.shopCounts.GetValueOrDefault(id) + 1;
					return State(me);
				}
				case "BuyBooster":
				{
					int id = I(req, "itemID");
					if (!Pay(me, 0, BoosterPrice)) return Err(-201, "Not enough money");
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
					if (!Pay(me, 1, ContinuePrice)) return Err(-201, "Not enough cash");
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
					if (me.playStage == 0)
						me.bestScore = Math.Max(me.bestScore, score);
					else if (clear > 0)
					{
						Stage st;
						if (!me.stages.TryGetValue(me.playStage, out st)) me.stages[me.playStage] = st = new Stage() { i = me.playStage };
						if (clear > st.c)
						{
							gradeReward.Add(new { type = 0, amount = 100 * clear, itemID = 0 });
							me.money += 100 * clear;
							st.c = clear;
						}
						st.cc++;
						st.s = Math.Max(st.s, score);
						st.p = Math.Max(st.p, I(req, "perfect"));
					}
					object reward = PickReward(me, Arr(req, "rewards"));
					return With(State(me), "reward", reward, "gradeReward", gradeReward, "items", Boosters(me));
				}
				case "Mission":
					me.money += (long)(100 * F(req, "factor"));
					return State(me);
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
					JsonElement entry = Arr(req, "table").FirstOrDefault(e => I(e, "index") == id);
					if (entry.ValueKind != JsonValueKind.Object) return Err(-210, "No such achievement");
					string type = S(entry, "type") ?? string.Empty;
					if (command == "AchievementReward")
					{
						if (me.achieveProgress.GetValueOrDefault(type) < I(entry, "step")) return Err(-211, "Achievement is not done");
						if (!me.achieveRewarded.Add(id)) return Err(-212, "Already rewarded");
						Give(me, Array.IndexOf(RewardTypes, S(entry, "rewardType")), I(entry, "rewardValue"));
					}
					else
					{
						if (I(req, "cash") != 0 && !Pay(me, 1, SlotPrice)) return Err(-201, "Not enough cash");
						me.achieveProgress[type] = Math.Max(me.achieveProgress.GetValueOrDefault(type), I(entry, "step"));
						me.achieveRewarded.Add(id);
					}
					return With(State(me), "achievements", Achievements(me, req));
				}
				case "MessageList":
					return With(State(me), "items", Boosters(me));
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
