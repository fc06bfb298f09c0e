// The Generator scene: tile layers, brushes and chunk patterns for TilemapGenerator.
using UnityEngine;
using static Example.Compose;

namespace Example
{
    public static class GeneratorScene
    {
        public static void Build()
        {
        }
    }
}
