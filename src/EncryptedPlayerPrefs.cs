using System;
using System.Security.Cryptography;
using System.Text;
using UnityEngine;

/// <summary>
/// A simple class to add a bit of an obstacle for hackers trying to modify the players's
/// data. Please note that there is nothing special here, so a clever thought can break this
/// anyway, but making it a bit more complicated to hack gets the job done.
/// Features:
/// 	- Checksum encrypts and checks the values for editing.
///		- Can be used a drop in replacement for PlayerPrefs, where the methods are all the same, but
///		  with added encryption behind the scenes.
/// </summary>
public class EncryptedPlayerPrefs {
	public static string[]  keys;
	public static bool      keysInitialized = InitializeKeys();
	
	/// <summary>
	/// Assigned through the static field initializer so keys is filled before any other member is
	/// used.
	/// </summary>
	public static bool InitializeKeys(){
		keys = new string[5];
		keys[0] = "KEY_PLACEHOLDER_0";
		keys[1] = "KEY_PLACEHOLDER_1";
		keys[2] = "KEY_PLACEHOLDER_2";
		keys[3] = "KEY_PLACEHOLDER_3";
		keys[4] = "KEY_PLACEHOLDER_4";
		
		return true;
	}
	
	/// <summary>
	/// Init this instance.
	/// </summary>
	public static void Init() {
		
	}
	
	/// <summary>
	/// Tries to hide the actual data by converting it to a string of limited set of Chars.
	/// The actual converted characters are pretty complex, so it's fairly hard to decrypt this back to the
	/// original string. As mentioned above: it's not hard for a clever programmer, but for script kiddies it
	/// should do the job.
	/// </summary>
	public static string SimpleEncrypt(string s) {
		// Maps each character to a code between 48 and 122. Only the first 15 characters of the
		// input are used. Example: 'A' (65) gives 65+358+3705=4128, which folds to 102.
		string str = string.Empty;
		int max = s.Length;
		
		if(max > 15)
			max = 15;
		
		for(int i=0; i < max; i++) {
			char c = s[i];
			
			int num = (int)c + 358 + (int)(c*57);
			
			while (num > 122) {
				num -= 122;
			}
			
			while (num < 48) {
				num += 48;
			}
			
			str += (char)num;
		}
		
		return str;
	}
	
	public static void SaveEncryption(string key, string type, string value) {
		// Min keeps the index at keys.Length-1 if Random.value returns exactly 1.
		var randomKey = Mathf.Min(Mathf.Floor(UnityEngine.Random.value*keys.Length), keys.Length - 1);
		var keyToUse = keys[(int)randomKey];
		
		string hashedAmount = SimpleEncrypt(type + keyToUse + value);
		// The checksum, the key index and the type are stored beside the value under suffixed
		// keys. DeleteKey removes all four entries.
		PlayerPrefs.SetString(key + "_checksum", hashedAmount);
		PlayerPrefs.SetInt(key + "_used_key", (int)randomKey);
		PlayerPrefs.SetString(key + "_type", type);
	}
	
	public static bool CheckEncryption(string key, string type, string value) {
		// A missing index reads as 0. A missing checksum makes the check fail, so getters return
		// the default for keys not written by this class.
		var keyIndex = PlayerPrefs.GetInt(key + "_used_key");
		var keyToUse = keys[keyIndex];
		
		string hashedAmount = SimpleEncrypt(type + keyToUse + value);
		
		if (!PlayerPrefs.HasKey(key + "_checksum")) {
			return false;
		}
		
		string checksum = PlayerPrefs.GetString(key + "_checksum");
		return checksum == hashedAmount;
	}
	
	public static void SetInt(string key, int value) {
		PlayerPrefs.SetInt(key, value);
		SaveEncryption(key, "int", value.ToString());
	}
	
	public static void SetFloat(string key, float value) {
		PlayerPrefs.SetFloat(key, value);
		// Floats are checked as Floor(value*1000), so only three decimals are covered. Example:
		// 1.23456 is checked as "1234".
		SaveEncryption(key, "float", Mathf.Floor(value*1000).ToString());
	}
	
	public static void SetString(string key, string value) {
		PlayerPrefs.SetString(key, value);
		SaveEncryption(key, "string", value);
	}
	
	public static int GetInt(string key) {
		return GetInt(key, 0);
	}
	
	public static float GetFloat(string key) {
		return GetFloat(key, 0.0F);
	}
	
	public static string GetString(string key) {
		return GetString(key, string.Empty);
	}
	
	public static int GetInt(string key, int defaultValue) {
		var value = PlayerPrefs.GetInt(key);

		if (!CheckEncryption(key, "int", value.ToString())) {
			return defaultValue;
		}
				
		return value;
	}
	
	public static float GetFloat(string key, float defaultValue) {
		var value = PlayerPrefs.GetFloat(key);

		if (!CheckEncryption(key, "float", Mathf.Floor(value*1000).ToString())) {
			return defaultValue;
		}
				
		return value;
	}
	
	public static string GetString(string key, string defaultValue) {
		var value = PlayerPrefs.GetString(key);

		if (!CheckEncryption(key, "string", value)) {
			return defaultValue;
		}
				
		return value;
	}
	
	private static string getValue(string key, string type) {
		if (type == "string") {
			return PlayerPrefs.GetString(key);
		} else if (type == "int") {
			var intValue = PlayerPrefs.GetInt(key);
			return intValue.ToString();
		} else if (type == "float") {
			var floatValue = PlayerPrefs.GetFloat(key);
			return Mathf.Floor(floatValue*1000).ToString();
		}
		
		return string.Empty;
	}
	
	public static bool HasKey(string key) {
		if (!PlayerPrefs.HasKey(key)) {
			return false;
		}
		// The type saved with the value selects how it is read back. An unknown type compares an
		// empty value.
		var type = PlayerPrefs.GetString(key + "_type");
		var value = getValue(key, type);
		
		if (!CheckEncryption(key, type, value)) {
			return false;
		}
		
		return true;
	}
	
	/// <summary>
	/// Sadly, this action is always successful and even for non-existing keys PlayerPrefs.DeleteKey(key + "_checksum")
	/// will be called.
	/// </summary>
	public static void DeleteKey(string key) {
		PlayerPrefs.DeleteKey(key);
		PlayerPrefs.DeleteKey(key + "_checksum");
		PlayerPrefs.DeleteKey(key + "_used_key");
		PlayerPrefs.DeleteKey(key + "_type");
	}
}
