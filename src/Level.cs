/*
 * Plain data record for one level, holding its world number, display name, coin count, target time
 * and recipe count.
 */
using UnityEngine;

public class Level 
{
	public int map;
	public string name;
	public int coins;
	public int targetTime;
	public int recipes;
	
	public Level(int LevelMap, string LevelName, int LevelCoins, int LevelTargetTime, int LevelRecipes)
	{
		map = LevelMap;
		name = LevelName;
		coins = LevelCoins;
		targetTime = LevelTargetTime;
		recipes = LevelRecipes;
	}
}
