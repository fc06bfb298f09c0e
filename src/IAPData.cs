/*
 * Purchase ids serialized under "purchases"; AddPurchase keeps each id at most once.
 */
using System;
using System.Collections.Generic;
using Newtonsoft.Json;

[Serializable]
public class IAPData
{
    [JsonProperty("purchases")]
    public List<string> purchases;


    public void AddPurchase(string purchase)
    {
        if (!purchases.Contains(purchase))
            purchases.Add(purchase);
    }
}
