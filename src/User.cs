/*
 * Player record refreshed from server JSON. Deserialize maps the JSON into the private UserTO with
 * its short field names and drops any update older than the one already applied. It then snapshots
 * the old values with Clone, copies the new ones in, and hands old and new to DoStatsCall to work
 * out how each counter changed. The remaining members read or adjust chips and flags.
 */
using System;
using System.Collections.Generic;
using LitJson;
using Random = System.Random;

public class User {
	public string uid;
	public string snuid;
	public LoginType nid;
	public string name;
	public string lastName;
	public string pic;
	public uint level;
	public double sessionStartChips;
	private double chipsCur;
	private double biggestPotWon;
	public double chipsWon;
	public double chipsLost;
	public uint gameSessions;
	public uint handsPlayed;
	public uint handsWon;
	private string engagement;

	public ulong createdTime;
	public ulong lastPaidTime;
	public ulong lastUpdated;
	public ulong starterPayer;
	public bool isPayer;
	public string statsType;

	public uint privateLevel; //generic private game level of the player

	public Dictionary<string, double> flgs = new Dictionary<string, double> ();
	public int ftueState;

	public User () {
	}

	public void Deserialize(JsonData data) {
		if (data == null) {
			return;
		}

		UserTO userTo = UserTO.ToObject(data);

		// Stale check: with a local lastUpdated of 200, an update stamped 150 is ignored, while
		// one stamped 0 or 250 is applied.
		if(this.lastUpdated > userTo.lu && userTo.lu != 0) {
			return;
		}
		Utilities.Log("User in Deserialize" + data.ToJson());
		// The snapshot is taken before anything is overwritten, and Clone keeps the counters that
		// DoStatsCall compares.
		User oldUser = Clone();
		uid = userTo.uid;
		snuid = userTo.snuid;
		nid = userTo.nid;
		name = userTo.na;
		lastName = userTo.lna;
		pic = userTo.pi;
		level = userTo.lvl;
		chipsCur = userTo.cc;
		chipsLost = userTo.cl;
		chipsWon = userTo.cw;
		handsWon = userTo.hw;
		handsPlayed = userTo.hp;
		gameSessions = userTo.gs;
		biggestPotWon = userTo.bpw;
		isPayer = userTo.pay;
		statsType = userTo.st;
		createdTime = userTo.ct;
		lastPaidTime = userTo.lpt;
		lastUpdated = userTo.lu;
		starterPayer = userTo.spay;

		// Incoming flags are merged into the existing map, so keys absent from this update
		// survive; only a null flgs resets the map to empty.
		if(data["flgs"] != null) {
			foreach(System.Collections.DictionaryEntry d in (System.Collections.IDictionary)data["flgs"]) {
				flgs[(string)d.Key] = Utilities.GetDoubleFromJsonData ((JsonData)d.Value);
			}
		} else {
			flgs = new Dictionary<string, double>();
		}

		// While the app is backgrounded, neither the stats diff nor migrateBonusGranted is
		// updated.
		if (!GenericConstants.AppBackground) {
			DoStatsCall (oldUser, this);
			GameManager.Instance.migrateBonusGranted = userTo.mba;
		}

		if (ftueState == 3 && userTo.ftue == 4) {
		}

	}

	/// <summary>
	/// Copies identity, chips, hand and session counters and payer fields only. Every other field, including
	/// flags and timestamps, keeps its default.
	/// </summary>
	public User Clone() {
		return new User() {
			uid = this.uid, snuid = this.snuid,nid=this.nid,
			name = this.name,lastName=this.lastName,pic=this.pic,
			level = this.level,
			chipsCur =this.ChipsCur, chipsLost= this.chipsLost, chipsWon=this.chipsWon,
			handsWon=this.handsWon,handsPlayed=this.handsPlayed,gameSessions=this.gameSessions,
			biggestPotWon = this.BiggestPotWon, isPayer = this.isPayer, statsType = this.statsType };
	}

	/// <summary>
	/// Each changed counter appends "&amp;cm&lt;metric number&gt;=&lt;new minus old&gt;"; chipsWon
	/// going from 100 to 150 adds "&amp;cm" + (int)CHIPS_WON + "=50". HandsLost is derived, so it
	/// changes whenever sessions or hands won change.
	/// </summary>
	public void DoStatsCall(User oldUser, User newUser) {
		string queryParam = string.Empty;
		double value = 0.0;
		if (oldUser.chipsWon != newUser.chipsWon)
		{
			value = newUser.chipsWon - oldUser.chipsWon;
			queryParam = queryParam + "&cm" + (int)CustomMetrics.CHIPS_WON + "=" + value;
		}
		if (oldUser.chipsLost != newUser.chipsLost)
		{
			value = newUser.chipsLost - oldUser.chipsLost;
			queryParam = queryParam + "&cm" + (int)CustomMetrics.CHIPS_LOST + "=" + value;
		}
		if (oldUser.gameSessions != newUser.gameSessions)
		{
			value = newUser.gameSessions - oldUser.gameSessions;
			queryParam = queryParam + "&cm" + (int)CustomMetrics.GAMES_PLAYED + "=" + value;
		}
		if (oldUser.handsWon != newUser.handsWon)
		{
			value = (newUser.handsWon - oldUser.handsWon);
			queryParam = queryParam + "&cm" + (int)CustomMetrics.GAME_WON + "=" + value;
		}
		if (oldUser.HandsLost != newUser.HandsLost)
		{
			value =  newUser.HandsLost - oldUser.HandsLost;
			queryParam = queryParam + "&cm" + (int)CustomMetrics.GAME_LOST + "=" + value;
		}
	}

	public double ChipsCur {
		get { return chipsCur; }
		set { chipsCur = value; }
	}

	public string Engagement {
		get { return engagement; }
		set { engagement = value; }
	}

	/// <summary>
	/// The property is read-only; only Deserialize and Clone set the field.
	/// </summary>
	public double BiggestPotWon {
		get { return biggestPotWon; }
	}

	/// <summary>
	/// Derived, not stored. Example: 10 sessions with 4 hands won gives 6; more hands won than
	/// sessions gives 0.
	/// </summary>
	public uint HandsLost {
		get { return gameSessions > handsWon ? gameSessions-handsWon : 0; }
	}

	public string GetCurChipsToAbreviatedString(bool playerStatus = false)
	{
		// Passing true shows the full amount instead of the abbreviation.
		if (!playerStatus)
			return Utilities.GetAbbreviatedValueForAmount(chipsCur);
		else
			return Utilities.GetFullAmount(chipsCur);
	}

	public string GetBiggestPotWonAbreviatedString()
	{
		return Utilities.GetAbbreviatedValueForAmount(biggestPotWon);
	}

	/// <summary>
	/// Zero, negative or more than the balance is rejected and chips are left untouched. With 500
	/// chips, a bet of 200 moves to chipsLost and leaves 300, while a bet of 600 returns false.
	/// </summary>
	public bool RemoveBetAmount(double amount)
	{
		if (amount <= 0 || chipsCur < amount )
			return false;

		chipsCur -= amount;
		chipsLost += amount;
		return true;
	}

	public bool hasRatedUs() {
		// Only the key's presence counts; its stored value is ignored.
		if(flgs != null && flgs.ContainsKey("rateus")) {
			Utilities.Log ("inside user isRatedus " + flgs["rateus"]);
			return true;
		}
		return false;
	}

	public void updateUserData(JsonData data) {
		Utilities.Log("Update userData " + data.ToJson());
	}

	public bool IsTryItDone(string id) {
		return false;
	}

	/// <summary>
	/// The field names match the JSON keys that JsonMapper fills by name, so renaming one stops it
	/// being filled.
	/// </summary>
	private class UserTO {
		public string uid;
		public string snuid;
		public string na;
		public string lna;
		public string pi;
		public uint lvl;
		public uint hw;
		public LoginType nid;
		public double cc;
		public double cl;
		public double cw;

		public uint hp;
		public uint gs;
		public double bpw;
		public bool pay;
		public string st;
		public ulong ct;
		public ulong lpt;
		public ulong spay;
		public JsonData bhe;
		public JsonData ins;
		public Dictionary<string, double> flgs;
		public Dictionary<string, uint> gifts;
		public double mba;

		public double tjb;
		public int ig;
		public double iper;
		public int ftue;
		public ulong lu;
		public UserTO () {
		}

		public static UserTO ToObject(JsonData json) {
			// Round-trips through JSON text so JsonMapper can fill the typed fields. A long is taken
			// into a double field.
			JsonMapper.RegisterImporter<long, double>(value => value);
			return JsonMapper.ToObject<UserTO>(json.ToJson());
		}
	}
}
