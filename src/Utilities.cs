/*
 * Small helpers used across the game: logging passes through Debug, bool settings are stored as
 * int settings of 1 or 0, JSON numbers are read whatever their stored kind, messages are wrapped
 * as Msg, Data and XtraData before serialising, and money amounts are shown short or in Indian
 * digit grouping.
 */
using System;
using System.Collections.Generic;
using System.Globalization;
using UnityEngine;
using LitJson;

public static class Utilities {

	public static void Log(object msg) {
		Debug.Log(msg);
	}

	public static void LogWarning(object msg) {
		Debug.LogWarning(msg);
	}

	public static void LogError(object msg) {
		Debug.LogError(msg);
	}

	public static void LogException(Exception e) {
		Debug.LogException(e);
	}

	/// <summary>
	/// Seconds since 1970 plus addSeconds.
	/// </summary>
	public static long UnixTimeNow(int addSeconds = 0) {
		return DateTimeOffset.UtcNow.ToUnixTimeSeconds() + addSeconds;
	}

	public static string GetStringWithOutChar(string str, string ch, string with) {
		return str.Replace(ch, with);
	}

	public static bool GetPreferenceAsBool(string key, bool defaultValue) {
		// True is stored as 1 and false as 0; any other stored int reads as false.
		return PlayerPrefs.GetInt(key, defaultValue ? 1 : 0) == 1;
	}

	public static void SetPreferenceAsBool(string key, bool value) {
		PlayerPrefs.SetInt(key, value ? 1 : 0);
		PlayerPrefs.Save();
	}

	public static void DeletePreference(string key) {
		PlayerPrefs.DeleteKey(key);
	}

	/// <summary>
	/// Reads an int, long, double or numeric string.
	/// </summary>
	public static long GetLongFromJsonData(JsonData data) {
		// Reads through double, and the cast truncates toward zero, so "12.9" gives 12 and -2.5
		// gives -2.
		return (long)GetDoubleFromJsonData(data);
	}

	public static double GetDoubleFromJsonData(JsonData data) {
		if (data.IsInt) return (int)data;
		if (data.IsLong) return (long)data;
		if (data.IsDouble) return (double)data;
		// Anything that is not a number must be a numeric string; other text makes double.Parse
		// throw FormatException.
		return double.Parse((string)data, CultureInfo.InvariantCulture);
	}

	public static string ConstructJsonMessage(Message msg, object data, object xtraData) {
		Dictionary<string, object> message = new Dictionary<string, object>();
		// The enum is cast so Msg goes out as its numeric value.
		message.Add("Msg", (int)msg);
		message.Add("Data", data);
		message.Add("XtraData", xtraData);
		return JsonMapper.ToJson(message);
	}

	public static string UppercaseFirst(string s) {
		if (string.IsNullOrEmpty(s)) return string.Empty;
		// Only the first character changes, and char.ToUpper uses the current culture; null or
		// empty gives an empty string.
		return char.ToUpper(s[0]) + s.Substring(1);
	}

	public static void SetActive(GameObject go, bool active) {
		go.SetActive(active);
	}

	/// <summary>
	/// Up to length whole digits are shown whole; a larger amount is shown in crores, lakhs or
	/// thousands, cut (never rounded) to two decimals. Example: 2500000 gives "₹25L".
	/// </summary>
	public static string GetAbbreviatedValueForAmount(double amount, int length = 5, bool addRupeeSymbol = true, bool showDecimal = true) {
		string symbol = addRupeeSymbol ? "₹" : string.Empty;
		// The cast to decimal throws OverflowException for NaN, infinity or values out of
		// decimal's range. The digit count ignores the minus sign, so with length 5, -99999 stays
		// whole.
		decimal whole = Math.Truncate((decimal)amount);
		if (whole.ToString(CultureInfo.InvariantCulture).TrimStart('-').Length <= length) {
			return symbol + whole.ToString(CultureInfo.InvariantCulture);
		}
		uint unit = GenericConstants.THOUSAND;
		string suffix = "K";
		// The larger units are checked by absolute value, so negative amounts get the same suffix
		// as positive ones.
		if (Math.Abs(whole) >= GenericConstants.CRORE) {
			unit = GenericConstants.CRORE;
			suffix = "Cr";
		} else if (Math.Abs(whole) >= GenericConstants.LAKH) {
			unit = GenericConstants.LAKH;
			suffix = "L";
		}
		decimal places = showDecimal ? 100 : 1;
		// Scaling by places before truncating cuts rather than rounds: 2.349 units gives 2.34.
		// "0.##" then drops trailing zeros, so 25.00 shows as "25". With showDecimal false, places
		// is 1 and only whole units remain.
		decimal value = Math.Truncate((decimal)amount / unit * places) / places;
		return symbol + value.ToString("0.##", CultureInfo.InvariantCulture) + suffix;
	}

	/// <summary>
	/// The whole amount with Indian digit grouping, e.g. "12,34,567".
	/// </summary>
	public static string GetFullAmount(double amount) {
		NumberFormatInfo format = (NumberFormatInfo)CultureInfo.InvariantCulture.NumberFormat.Clone();
		// The invariant format is read-only, so a clone is changed. {3, 2} makes the last group
		// three digits and every group before it two: 1234567 becomes "12,34,567".
		format.NumberGroupSizes = new int[] { 3, 2 };
		return Math.Truncate((decimal)amount).ToString("#,0", format);
	}
}
