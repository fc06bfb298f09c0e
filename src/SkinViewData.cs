/*
 * Skin catalog entry: name, id, premium and hidden flags, purchase id and prefabs.
 */
using System;
using UnityEngine;

[Serializable]
public class SkinViewData
{
    public string name;
    public int id;
    public bool premium;
    public bool hidden;
    public string parchaseId;
    public GameObject prefab;
    public GameObject preview;
}
