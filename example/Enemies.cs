// Walking enemies, turrets and projectiles (grid characters), and level L2 that shows them.
namespace Example
{
    public static partial class Levels
    {
        public static readonly string[] L2 =
        {
            "#                    #",
            "#  P             E   #",
            "######################",
        };
    }
}
