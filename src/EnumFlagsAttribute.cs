using UnityEngine;

/// <summary>
/// Marks an enum field to be edited as a mask of flags, as ChunkPattern's chunk types are.
/// </summary>
public class EnumFlagsAttribute : PropertyAttribute
{
}
