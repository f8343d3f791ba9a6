/*
 * Tests the save layer. xDataPrefs values and class instances reach one .dat file per index under
 * World.DataPath/DAT when SaveAll runs. Plain and Base64 files both load, and the first xData
 * component saves pending values on pause, quit and destroy.
 */
using System;
using System.IO;
using System.Text;
using UnityEngine;
using Xunit;

public class SavedProgressTests
{
	/// <summary>
	/// Reads through a new xDataFactory, so it sees only what has been written to disk, not values
	/// still pending in xDataPrefs. It returns def when the key is absent or holds another type.
	/// </summary>
	static T Saved<T>(string index, string key, T def) => new xDataFactory(index, xDataPrefs.UniqueIdentifier).Get(key, def);

	[Fact]
	public void ValuesAndClassInstancesAreSavedToTheirFileAndReadBack()
	{
		World.Reset();
		xDataPrefs.Set("Guns", "AK47GunLevel", 3);
		xDataPrefs.SetClassInstance("UserDocument", new UserDocument { playerName = "Ann", playerCash = 7 });
		xDataPrefs.SaveAll();
		Assert.True(File.Exists(World.DataPath + "/DAT/Guns.dat"));
		Assert.Equal(3, Saved("Guns", "AK47GunLevel", 0));
		// The key holds an int, so a string read falls back to "none".
		Assert.Equal("none", Saved("Guns", "AK47GunLevel", "none"));
		var doc = new xDataFactory("UserDocument", xDataPrefs.UniqueIdentifier, typeof(UserDocument)).GetClassInstance<UserDocument>("UserDocument", null);
		Assert.Equal(("Ann", 7UL), (doc.playerName, doc.playerCash));
		Assert.Equal(1, xDataPrefs.RemoveClassInstance("UserDocument"));
		// After the instance is removed, Guns is cleared and everything is saved again, neither
		// file may still hold these keys.
		xDataPrefs.Clear("Guns");
		xDataPrefs.SaveAll();
		Assert.Null(new xDataFactory("UserDocument", xDataPrefs.UniqueIdentifier, typeof(UserDocument)).GetClassInstance<UserDocument>("UserDocument", null));
		Assert.Equal(0, Saved("Guns", "AK47GunLevel", 0));
	}

	[Fact]
	public void PlainAndBase64SaveFilesBothLoad()
	{
		World.Reset();
		var pool = new xDataPool("uid");
		pool.keys.Add("Level");
		pool.values.Add(5);
		var xml = xDataIO.Serialize(pool);
		Directory.CreateDirectory(World.DataPath + "/DAT");
		File.WriteAllText(World.DataPath + "/DAT/Plain.dat", xml);
		// The same text is written raw and as Base64 of its UTF-8 bytes, and both files must give
		// 5.
		File.WriteAllText(World.DataPath + "/DAT/Coded.dat", Convert.ToBase64String(Encoding.UTF8.GetBytes(xml)));
		Assert.Equal(5, Saved("Plain", "Level", 0));
		Assert.Equal(5, Saved("Coded", "Level", 0));
	}

	[Fact]
	public void TheFirstXDataIsKeptAndSavesOnPauseQuitAndDestroy()
	{
		World.Reset();
		var first = xData.Instance ? xData.Instance : World.Obj("xData").AddComponent<xData>();
		var second = World.Obj("xData2").AddComponent<xData>();
		World.Frames(1);
		// After one frame the second xData is destroyed, so it compares equal to null, while its
		// GameObject stays.
		Assert.True(second == null && second.gameObject != null && xData.Instance == first);
		xDataPrefs.Set("Save", "k", 1);
		// Resuming (false) must not save, so the disk still shows 0; pausing (true) does save.
		Host.SendApplicationPause(false);
		Assert.Equal(0, Saved("Save", "k", 0));
		Host.SendApplicationPause(true);
		Assert.Equal(1, Saved("Save", "k", 0));
		xDataPrefs.Set("Save", "k", 2);
		Host.SendApplicationQuit();
		Assert.Equal(2, Saved("Save", "k", 0));
		Host.RegisterScene("Map1", () => World.Obj("Map"));
		Application.LoadLevel("Map1");
		World.Frames(1);
		Assert.True(first != null);
		xDataPrefs.Set("Save", "k", 3);
		UnityEngine.Object.Destroy(first.gameObject);
		World.Frames(1);
		Assert.Equal(3, Saved("Save", "k", 0));
	}
}
