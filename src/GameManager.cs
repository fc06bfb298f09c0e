/*
 * Keeps the one save (Data) beside designer-set catalogs of levels and skins. Unlocking a level or
 * skin checks the catalog first and then the save, so only known ids that are not yet unlocked are
 * added. Data moves to and from a local JSON file and, optionally, a cloud slot, with playtime
 * folded in on each save.
 */
using Newtonsoft.Json;
using System.Collections.Generic;
using System.Linq;
using System;
using UnityEngine;

public class GameManager : ISSingleton<GameManager>
{
    public Data data;

    public List<LevelViewData> levels;

    public List<SkinViewData> skins;

    public int currentLevelId;

    public bool multiplayer;

    private const string dataPath = "data.bin";

    public static Data Data { get => Instance.data; }


    /// <summary>
    /// Loading comes first so that the cloud setting read below is the saved one.
    /// </summary>
    public void Awake()
    {
        Load();

        MyCloud.InitServices();

        if (Data.settings.enableCloud)
            MyCloud.SignIn(
                success =>
                {

                });

        // Resetting saveTime to now makes playtime count from this session rather than from the
        // last saved moment.
        data.saveTime = DateTime.Now;
    }

    [ContextMenu("Save")]
    public void Save()
    {
        Data.UpdateTotalPlaytime();

        var serializedData = JsonConvert.SerializeObject(data);
        SaveUtils.SaveJSON(dataPath, serializedData);
    }

    [ContextMenu("Load")]
    public void Load()
    {
        // The in-memory data, as set before loading, is serialized and passed to LoadJSON as the
        // fallback text.
        var defaultSerializedData = JsonConvert.SerializeObject(data);
        var serializedData = SaveUtils.LoadJSON(dataPath, defaultSerializedData);
        data = JsonConvert.DeserializeObject<Data>(serializedData);
    }

    public void LoadFromCloud(string filename, Action<bool> callback)
    {
        // When not signed in, nothing happens and callback is never called. On a successful load
        // the whole data object is replaced.
        if (MyCloud.authenticated)
            MyCloud.Load(filename,
                         (success, loadingData) =>
                         {
                             if (success)
                             {
                                 var serializedData = System.Text.Encoding.UTF8.GetString(loadingData);
                                 data = JsonConvert.DeserializeObject<Data>(serializedData);
                             }

                             callback(success);
                         });
    }

    public void SaveToCloud(string filename, byte[] pngData, Action<bool> callback)
    {
        if (MyCloud.authenticated)
        {
            // Saving first updates playtime and writes the local file before the same data is
            // uploaded.
            Save();
            var dataString = JsonConvert.SerializeObject(data);
            var dataBytes = System.Text.Encoding.UTF8.GetBytes(dataString);

            MyCloud.Save(filename,
                         dataBytes,
                         pngData,
                         "Saved game at " + DateTime.Now,
                         Data.statistic.totalPlaytime,
                         success =>
                         {
                             if (success)
                             {
                                 // The cloud timestamp is set only after a successful upload, then
                                 // saved locally again so that it persists.
                                 data.cloudSaveTime = DateTime.Now;
                                 Save();
                             }
                             callback(success);
                         } );
        }
    }

    [ContextMenu("Delete")]
    public void Delete()
    {
        SaveUtils.Delete(dataPath);
    }

    /// <summary>
    /// Returns false for an id missing from the skins catalog or one already unlocked; otherwise it
    /// appends the id to the save.
    /// </summary>
    public bool OpenSkin(int skinId)
    {
		var skinViewData = FindSkinViewDataById(skinId);
		if (skinViewData == null)
			return false;

		var skinData = data.FindSkinDataById(skinId);
		if (skinData != null)
			return false;

        data.main.skins.Add(new SkinData { id = skinId });

		return true;
    }

	public bool OpenLevel(int levelId)
	{
        UnityEngine.MonoBehaviour.print("Открытие уровня" + levelId);

        var levelViewData = FindLevelViewDataById(levelId);
        if (levelViewData == null)
        {
            return false;
        }

        var levelData = data.FindLevelDataById(levelId);
        if (levelData != null)
        {
            return false;
        }

        UnityEngine.MonoBehaviour.print("Уровень уникален. Открываю!");
        data.main.levels.Add(new LevelData { id = levelId });
        UnityEngine.MonoBehaviour.print("Уровень открыт!");
        return true;
	}

    /// <summary>
    /// index is incremented before the id test, so on a match it already points at the next entry.
    /// With ids 1,2,3 and current 2, index is 2 and level 3 is opened; with current 3, index 3
    /// equals Count and false is returned.
    /// </summary>
    public bool OpenNextLevel()
    {
        int index = 0;
        foreach (var item in levels)
        {
            index++;

            if (item.id != currentLevelId)
                continue;

            if (index >= levels.Count)
                return false;

            return OpenLevel(levels[index].id);
        }

        return false;
    }

	public bool OpenChest(int chestId)
	{
        if (data.IsChestWasOpened(chestId))
            return false;

        data.main.chests.Add(chestId);
		return true;
	}

    public SkinViewData[] GetAvalibleSkins()
    {
        SkinViewData[] avaliblelSkins = skins.Where(x => !x.hidden && !x.premium && data.FindSkinDataById(x.id) == null).ToArray();

        // Returns null instead of an empty array.
        return avaliblelSkins.Length > 0 ? avaliblelSkins.ToArray() : null;
    }

	public LevelViewData FindLevelViewDataById(int levelId)
	{
		foreach (var item in levels)
		{
			if (item.id != levelId)
				continue;
			else
				return item;
		}

		return null;
	}

    public SkinViewData FindSkinViewDataById(int skinId)
    {
        foreach (var item in skins)
        {
            if (item.id != skinId)
                continue;
            else
                return item;
        }

        return null;
    }

    public SkinViewData FindSkinViewDataByPurchaseId(string purchaseId)
    {
        foreach (var item in skins)
        {
            if (!String.Equals(item.parchaseId, purchaseId, StringComparison.CurrentCultureIgnoreCase))
                continue;
            else
                return item;
        }

        return null;
    }

	/// <summary>
	/// Returns a 1-based position, so the first level gives 1, and -1 when the id is absent.
	/// </summary>
	public int GetLevelIndex(int id)
	{
        int index = 0;
        foreach (var item in levels)
        {
            index++;
            if (item.id != id)
                continue;

            return index;
        }

        return -1;
	}

    /// <summary>
    /// Возвращает информацию о следующем, после текущего, уровне.
    /// </summary>
	public LevelViewData GetNextLevel()
    {
        int index = 0;
        var currentLevelViewData = FindLevelViewDataById(currentLevelId);

        foreach (var item in levels)
        {
            index++;

            // Entries are matched by reference to the catalog item for currentLevelId. index then
            // already points at the following entry, and null comes back when the current level is
            // last.
            if (currentLevelViewData != item)
                continue;

            if (index >= levels.Count)
                return null;

            return levels[index];
        }

        return null;
    }
}
