/*
 * Save-game model serialized with Json.NET, holding progress (coins, current skin, unlocked
 * levels, skins and chests), timestamps, settings and lifetime statistics. Its helpers do linear
 * lookups by id over the unlocked lists and keep coins and statistics in step.
 */
using UnityEngine;
using Newtonsoft.Json;
using System;
using System.Collections.Generic;
using System.ComponentModel;

[Serializable]
public class Data
{
    [JsonProperty("main")]
    public Main main;

    [JsonProperty("save_time")]
    public DateTime saveTime;

    [JsonProperty("cloud_save_time")]
    public DateTime cloudSaveTime;

    [JsonProperty("settings")]
    public Settings settings;

    [JsonProperty("statistic")]
    public Statistic statistic;


    /// <summary>
    /// Linear search over the unlocked levels; null means the level is not unlocked.
    /// </summary>
    public LevelData FindLevelDataById(int levelId)
    {
        foreach (var item in main.levels)
        {
            if (item.id != levelId)
                continue;
            else
                return item;
        }

        return null;
    }

	public SkinData FindSkinDataById(int skinId)
	{
		foreach (var item in main.skins)
		{
			if (item.id != skinId)
				continue;
			else
				return item;
		}

		return null;
	}

	/// <summary>
	/// True when the chest id is in the unlocked list; an empty list gives false.
	/// </summary>
	public bool IsChestWasOpened(int chestId)
	{
		foreach (var item in main.chests)
		{
			if (item != chestId)
				continue;
			else
				return true;
		}

		return false;
	}

    /// <summary>
    /// Coins are deducted only when enough are held: with 50 coins, a price of 30 leaves 20, while
    /// a price of 60 returns false and leaves 50.
    /// </summary>
    public bool TryBuy(int price)
    {
        if (main.coins < price)
            return false;
        main.coins -= price;
        return true;
    }

    /// <summary>
    /// Adds to both the spendable balance and the lifetime total, so later spending lowers only
    /// coins.
    /// </summary>
    public void AddCoins(int value)
    {
        main.coins += value;
        statistic.totalCoins += value;
    }

    /// <summary>
    /// Adds the time since saveTime, then moves saveTime to now, so each interval is counted once:
    /// a call five minutes after the last adds five minutes.
    /// </summary>
    public void UpdateTotalPlaytime()
    {
        DateTime time = DateTime.Now;
        statistic.totalPlaytime += time - saveTime;
        saveTime = time;
    }

    public void AddDeaths(int value)
    {
        statistic.totalDeaths += value;
    }

    public void IncrementGeneratorLevels()
    {
        statistic.levels++;
    }


    [Serializable]
    public struct Main
    {
        [JsonProperty("coins")]
        public int coins;

		[JsonProperty("current_skin")]
		public int skinId;

        /// <summary>
        /// When tutorial is missing from the JSON it is populated as true, and when it is true it
        /// is left out on write.
        /// </summary>
        [JsonProperty("tutorial", DefaultValueHandling = DefaultValueHandling.IgnoreAndPopulate)][DefaultValue(true)]
        public bool tutorial;

		[JsonProperty("unlocked_levels")]
		public List<LevelData> levels;

		[JsonProperty("unlocked_skins")]
        public List<SkinData> skins;

        [JsonProperty("unlocked_chests")]
        public List<int> chests;
    }

    [Serializable]
    public struct Settings
    {
        [JsonProperty("sound")]
        public float sound;

        [JsonProperty("music")]
        public float music;

        /// <summary>
        /// The value 4 is left out of the JSON on write.
        /// </summary>
        [JsonProperty("controls_scale", DefaultValueHandling = DefaultValueHandling.Ignore)][DefaultValue(4)]
        public float controlsScale;

        [JsonProperty("enable_blood")]
		public bool blood;

        [JsonProperty("enable_effects")]
		public bool postEffects;

        [JsonProperty("enable_cloud")]
        public bool enableCloud;

        [JsonProperty("enable_skin_effects")]
        public bool skinEffects;
    }

    [Serializable]
    public struct Statistic
    {
        [JsonProperty("total_coins")]
        public int totalCoins;

        [JsonProperty("total_deaths")]
        public int totalDeaths;

        [JsonProperty("total_playtime")]
        public TimeSpan totalPlaytime;

        [JsonProperty("generator_completed")]
        public int levels;
    }


}
