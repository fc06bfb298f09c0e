/*
 * Serialized record of one unlocked level, keyed by "id".
 */
using System;
using Newtonsoft.Json;

[Serializable]
public class LevelData
{
    [JsonProperty("id")]
    public int id;
}
