public enum EnemyState
{
    Active,
    Passive
}
