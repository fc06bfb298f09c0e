using System.Collections.Generic;
using Newtonsoft.Json;
using UnityEngine;

/// <summary>
/// Texts by language and key from Resources/Localization.json. A key missing in the current
/// language comes back as the key itself.
/// </summary>
public class LocalizationService : Singleton<LocalizationService>
{
    private Dictionary<string, Dictionary<string, string>> texts;

    public string Localization { get; set; } = "English";

    private void Awake()
    {
        var asset = Resources.Load<TextAsset>("Localization");
        texts = JsonConvert.DeserializeObject<Dictionary<string, Dictionary<string, string>>>(asset.text);
    }

    public string GetTextByKey(string key)
    {
        if (texts.TryGetValue(Localization, out var language) && language.TryGetValue(key, out var text))
            return text;

        return key;
    }
}
