/// <summary>
/// Enemy modes; a new field starts as Passive, the zero value.
/// </summary>
public enum EnemyState
{
    Passive,
    Active
}
