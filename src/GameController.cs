using System.Collections.Generic;
using UnityEngine;

/// <summary>
/// The player's profile (name, cash, diamonds and level in the saved UserDocument; experience and
/// settings beside it in xDataPrefs) and the session of the game being prepared or played.
/// </summary>
public static class GameController
{
	const string DocKey = "UserDocument";

	public static bool GameStarted;
	public static GameMap CurrentPlayingMap;
	public static Dictionary<string, ItemModel> GamingItems;
	public static GunModelGaming[] GunsUsing = new GunModelGaming[3];
	public static TulletModelGaming TulletUsing;

	static UserDocument Doc
	{
		get
		{
			UserDocument doc = xDataPrefs.GetClassInstance<UserDocument>(DocKey);
			if (doc == null) {
				doc = new UserDocument();
				xDataPrefs.SetClassInstance(DocKey, doc);
			}
			return doc;
		}
	}

	public static string PlayerName
	{
		get { return Doc.playerName; }
		set { Doc.playerName = value; xDataPrefs.SaveClassInstance(DocKey); }
	}

	public static uint PlayerCash { get { return (uint)Doc.playerCash; } }

	public static uint PlayerDiamond { get { return (uint)Doc.playerDiamond; } }

	public static uint PlayerLevel { get { return Doc.playerLevel; } }

	public static uint PlayerExp { get { return xDataPrefs.Get<uint>("PlayerExp", 0); } }

	/// <summary>
	/// The experience a level starts at: level 1 at 0, each level spanning 50 more than the one
	/// before (100, 150, 200 ...), so level 2 runs from 100 to 250.
	/// </summary>
	public static uint LevelExp(uint level)
	{
		return level <= 1 ? 0 : 25 * (level - 1) * (level + 2);
	}

	/// <summary>
	/// Adds (or takes, when negative) cash; refuses and answers false when it would go below zero.
	/// </summary>
	public static bool PlusOrMinusPlayerCash(int amount)
	{
		UserDocument doc = Doc;
		if (amount < 0 && doc.playerCash < (ulong)-(long)amount) return false;
		doc.playerCash = (ulong)((long)doc.playerCash + amount);
		xDataPrefs.SaveClassInstance(DocKey);
		return true;
	}

	public static bool PlusOrMinusPlayerDiamond(int amount)
	{
		UserDocument doc = Doc;
		if (amount < 0 && doc.playerDiamond < (ulong)-(long)amount) return false;
		doc.playerDiamond = (ulong)((long)doc.playerDiamond + amount);
		xDataPrefs.SaveClassInstance(DocKey);
		return true;
	}

	/// <summary>
	/// Adds experience and raises the level past every level start it reaches.
	/// </summary>
	public static void PlusPlayerExp(int amount)
	{
		if (amount <= 0) return;
		uint exp = PlayerExp + (uint)amount;
		xDataPrefs.Set("PlayerExp", exp);
		UserDocument doc = Doc;
		while (exp >= LevelExp(doc.playerLevel + 1)) doc.playerLevel++;
		xDataPrefs.Save();
		xDataPrefs.SaveClassInstance(DocKey);
	}

	public static bool RemoveAds
	{
		get { return xDataPrefs.Get<bool>("RemoveAds", false); }
		set { SaveSetting("RemoveAds", value); }
	}

	public static bool DoubleCoins
	{
		get { return xDataPrefs.Get<bool>("DoubleCoins", false); }
		set { SaveSetting("DoubleCoins", value); }
	}

	public static bool ShowToturial
	{
		get { return xDataPrefs.Get<bool>("ShowToturial", true); }
		set { SaveSetting("ShowToturial", value); }
	}

	/// <summary>
	/// From -0.5 to 0.5; the camera drag is scaled by 1 + 2 × this.
	/// </summary>
	public static float AimSensitivity
	{
		get { return xDataPrefs.Get<float>("AimSensitivity", 0f); }
		set { SaveSetting("AimSensitivity", value); }
	}

	static void SaveSetting(string key, object value)
	{
		xDataPrefs.Set(key, value);
		xDataPrefs.Save();
	}

	/// <summary>
	/// Any map but the daily one.
	/// </summary>
	public static GameMap RandomGameMap()
	{
		return (GameMap)Random.Range(0, (int)GameMap.DailyMap);
	}

	/// <summary>
	/// Loads the current map through the Loading scene and shows the combat HUD once it is up.
	/// </summary>
	public static void StartTheGame()
	{
		GameStarted = true;
		if (CurrentPlayingMap == GameMap.DailyMap) DailyUtility.Played();
		LoadingManager.LoadLevel(CurrentPlayingMap.ToString(), true, null, null, () => {
			if (UIController.Instance != null) {
				UIController.Instance.StateMachine.changeState<GamingUIState>(true);
			}
		});
	}
}
