/*
 * Catalog level entry whose scene name is "L" plus its id, so id 3 gives "L3".
 */
using System;

[Serializable]
public class LevelViewData
{
    public int id;

    public string scene { get { return "L" + id; } }
}
