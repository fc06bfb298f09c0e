// Mines, bombs, lasers, carried items and level mechanics (grid characters), and level L3 that shows them.
namespace Example
{
    public static partial class Levels
    {
        public static readonly string[] L3 =
        {
            "#                    #",
            "#  P             E   #",
            "######################",
        };
    }
}
