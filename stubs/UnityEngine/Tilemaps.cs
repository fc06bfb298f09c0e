// Stand-in for the UnityEngine.Tilemaps namespace: ChunkPattern imports it and uses none of its members.
namespace UnityEngine.Tilemaps
{
    public class Tilemap : Behaviour { }
}
