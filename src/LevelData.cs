/*
 * Holds fixed level tables for three worlds and answers lookups by world and 1-based level number.
 * World unlocks are kept in PreviewLabs.PlayerPrefs under the key "w" plus the world number. The
 * stored value is a SHA-1 hex digest of both key strings, this device's identifier, the text
 * "world" and the world number. unlockWorld writes that digest and isWorldUnlocked recomputes and
 * compares it, so a stored value only matches on the device and with the keys that wrote it.
 */
using UnityEngine;
using System;
using System.Security.Cryptography;
using System.Text;

public class LevelData : MonoBehaviour 
{
	
	public int maxWorlds = 2;
	
	private string secCheeziaKey1 = "KEY1_PLACEHOLDER";
    private string secCheeziaKey2 = "KEY2_PLACEHOLDER";
	
	public Level[] map1_levels = new Level[]{
		new Level(1, "1-1: Control Room Tutorial", 15, 90, 3),
		new Level(1, "1-2: Cheese Ahead!", 55, 160, 3),
		new Level(1, "1-3: Up the Chimney", 50, 130, 3),
		new Level(1, "1-4: Crane Chaos", 70, 150, 3),
		new Level(1, "1-5: Pack & Slash", 65, 135, 3),
		new Level(1, "1-6: Factory Exit", 40, 120, 3)
	};
	
	public Level[] map2_levels = new Level[]{
		new Level(2, "2-1: Green Hills", 30, 120, 3),
		new Level(2, "2-2: Outdoor Activities", 85, 270, 3),
		new Level(2, "2-3: Fields, Fields, Fields", 55, 210, 3),
		new Level(2, "2-4: Toxic Forest", 30, 120, 3),
		new Level(2, "2-5: Uphill Chaos", 45, 135, 3),
		new Level(2, "2-6: Cave Maze", 60, 200, 3),
		new Level(2, "2-7: Down We Go!", 50, 120, 3),
		new Level(2, "2-8: Waterfalls & Fireballs", 25, 135, 3)
	};
	
	public Level[] map3_levels = new Level[]{
		new Level(3, "3-1: Green Hills", 30, 120, 3),
		new Level(3, "3-2: Outdoor Activities", 85, 270, 3),
		new Level(3, "3-3: Fields, Fields, Fields", 55, 210, 3),
		new Level(3, "3-4: Toxic Forest", 30, 120, 3),
		new Level(3, "3-5: Uphill Chaos", 45, 135, 3),
		new Level(3, "3-6: Cave Maze", 60, 200, 3),
		new Level(3, "3-7: Down We Go!", 50, 120, 3),
		new Level(3, "3-8: Waterfalls & Fireballs", 25, 135, 3)
	};
	
	//---------------------------------------------------
	private void Awake()
	{
	}
	
	//---------------------------------------------------
	public int getLevelCount(int map)
	{
		// Any map other than 1, 2 or 3 falls back to the first world's count.
		switch (map)
		{
			case 1: 
				return	map1_levels.Length;
			case 2: 
				return	map2_levels.Length;
			case 3: 
				return	map3_levels.Length;
			default: 
				return	map1_levels.Length;				
		}
	}
	
	//---------------------------------------------------
	public Level getLevel(int map, int level)
	{
		switch (map)
		{
			case 1: 
				// Level numbers are 1-based, so getLevel(2, 3) reads map2_levels[2], the "2-3"
				// entry. Level 0, or a level past the table length, throws
				// IndexOutOfRangeException.
				return	map1_levels[level-1];					
			case 2: 
				return	map2_levels[level-1];					
			case 3: 
				return	map3_levels[level-1];					
			default: 
				return	map1_levels[level-1];	
		}
	}
	
	
	private string getDeviceID()
    {
        string deviceID = SystemInfo.deviceUniqueIdentifier;
        // An empty device identifier is replaced by a fixed string, so the digest still gets a
        // device part.
        if (deviceID != string.Empty)
            return deviceID;
        else
            return("DEVICE_ID_PLACEHOLDER");
    }

    public bool isWorldUnlocked(int world)
    {
		// World 1 and the two listed store builds skip the stored check.
		if (world == 1 || PreloaderScript.SelectedStore == "Amazon" || PreloaderScript.SelectedStore == "NOOK")
			return true;

		if(PreviewLabs.PlayerPrefs.HasKey("w" + world))
		{
			string valueLoaded = PreviewLabs.PlayerPrefs.GetString("w" + world);
			
			string valueCalculated = Sha1Sum(secCheeziaKey1 + getDeviceID() + "world" + world + secCheeziaKey2);
			
			if (valueLoaded == valueCalculated)
			{
				return true;
			} else {
				return false;
			}
		} else {
			return false;
		}
    }
	
	
	public bool unlockWorld(int world)
	{
		// Writes only when no entry exists, so an existing value is never replaced, whether it
		// matches or not. World 1 returns false because it needs no unlock.
		if (world > 1 && !PreviewLabs.PlayerPrefs.HasKey("w" + world))
		{
			string deviceID = getDeviceID();
			
			PreviewLabs.PlayerPrefs.SetString("w" + world, Sha1Sum(secCheeziaKey1 + deviceID + "world" + world + secCheeziaKey2));
			// Flush writes the new entry to storage immediately.
			PreviewLabs.PlayerPrefs.Flush();
		
			return true;
		} else {
			return false;
		}
	}
	
	
	private string Sha1Sum(string strToEncrypt)
    {
        UTF8Encoding ue = new UTF8Encoding();
        byte[] bytes = ue.GetBytes(strToEncrypt);
 
        // hash bytes
        SHA1 sha = new SHA1CryptoServiceProvider();
        byte[] hashBytes = sha.ComputeHash(bytes);
 
        // Convert the hash bytes to a string (base 16)
        string hashString = "";
 
        for (int i = 0; i < hashBytes.Length; i++)
        {
            // Each byte becomes two lowercase hex digits; for example, 10 gives "a", which is
            // padded to "0a".
            hashString += Convert.ToString(hashBytes[i],16).PadLeft(2,'0');
        }
 
        return hashString.PadLeft(32,'0');
    }
}
