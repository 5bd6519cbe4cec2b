/*
 * Supplies per-level XP thresholds and rewards from an asset loaded from Resources. Levels past
 * the authored list are generated on request and cached by number.
 */
using System;
using UnityEngine;
using System.Collections.Generic;

[Serializable]
public class PlayerLevel
{
	public int levelNumber;
	public int xpRequired;
	public int coinReward;
	
	public CoinType coinDropReward;
	public int maxDrop;
}

public class LevelManager : ScriptableObject 
{
	protected static LevelManager _instance;
	
	public static LevelManager instance 
	{ 
	    get 
	    {
        	if (_instance == null)
	        { 
        	    _instance = Resources.Load("LevelManager") as LevelManager;
	            return _instance;
        	}
        	return _instance;
    	} 
	}
	
	[Header("The amount of XP to add to the required XP for each lvl above 20")]
	public int differenceBetweenUnlimitedLevels;
	
	[Space(10)]
	public List<PlayerLevel> levels;
	
	private Dictionary<int, PlayerLevel> generatedLevels = new Dictionary<int, PlayerLevel>();
	
	public PlayerLevel GetLevel(int levelNumber)
	{
		PlayerLevel playerLvl = null;
		
		// A level is looked up by its levelNumber field, not by its position in the list.
		for(int i = 0; i < levels.Count; i++)
		{
			if(levels[i].levelNumber == levelNumber)
			{
				playerLvl = levels[i];
				break;
			}
		}
		
		// TryGetValue runs only when the level is unlisted and at or beyond the list size. A cache
		// hit fills playerLvl, so the fallback below is skipped.
		if(levelNumber >= levels.Count && playerLvl == null && !generatedLevels.TryGetValue(levelNumber, out playerLvl))
		{
			playerLvl = new PlayerLevel();
			generatedLevels[levelNumber] = playerLvl;
			
			playerLvl.coinReward = levels[levels.Count - 1].coinReward;
			playerLvl.levelNumber = levelNumber;
			// Example: 20 listed levels, last xpRequired 1000, difference 100: level 23 needs 1000
			// + 100 * 3 = 1300.
			playerLvl.xpRequired = levels[levels.Count - 1].xpRequired + (differenceBetweenUnlimitedLevels * (levelNumber - levels.Count));
			// The drop coin is picked once; later lookups of the level get this same entry.
			playerLvl.coinDropReward = DropChanceManager.instance.GetRandomCoinType(); 
		}
		else if(playerLvl == null)
		{
			// Unlisted numbers below levels.Count fall back to the last listed level; an empty
			// list throws here.
			playerLvl = levels[levels.Count - 1];
		}
		
		return playerLvl;
	}
	
}
