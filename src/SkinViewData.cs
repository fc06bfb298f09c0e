using System;

[Serializable]
public class SkinViewData
{
    public string name;
    public int id;
    public bool premium;
    public bool hidden;
    /// <summary>
    /// Matched case-insensitively against completed purchase ids.
    /// </summary>
    public string parchaseId;
}
