/*
 * A map pattern asset whose chunkType can hold several flags. ReturnSelectedElements lists the set
 * bit positions, checking as many bits as ChunkType has values; a value of 5 gives [0, 2].
 */
using UnityEngine.Tilemaps;
using UnityEngine;
using System.Collections.Generic;
using System;

[CreateAssetMenu(fileName = "ChunkPattern", menuName = "SuperTilemapEditor/ChunkPattern")]
public class ChunkPattern : MapPattern
{
    [EnumFlags]
	public ChunkType chunkType;

	//create a list out of bit operation
	public List<int> ReturnSelectedElements()
	{
		List<int> elementList = new List<int>();

		for (int i = 0; i < Enum.GetValues(typeof(ChunkType)).Length; i++)
		{
			if (((int)chunkType & (1 << i)) != 0)
			{
				elementList.Add(i);
			}
		}

		return elementList;
	}
}
