/// <summary>
/// Kinds of damage; Default is the only one and so the default.
/// </summary>
public enum DamageType
{
    Default
}
