// Enemies, hazards, items and level mechanics are registered by grid character in Enemies.cs and Mechanics.cs.
namespace Example
{
    public static partial class Levels
    {
        static void Hazards()
        {
            Enemies();
            Mechanics();
        }

        static partial void Enemies();

        static partial void Mechanics();
    }
}
