/*
 * Serialized record of one unlocked skin, keyed by "id".
 */
using System;
using Newtonsoft.Json;

[Serializable]
public class SkinData
{
    [JsonProperty("id")]
    public int id;
}
