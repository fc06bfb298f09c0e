/*
 * Describes the passage between two chunks a and b, reading both rooms, so they should be prepared
 * first. PrepareConnection orders the chunks into start (lower or left) and end and picks Vertical
 * or Horizontal. It computes boundsRect in start's local coordinates, falling back to a Diagonal
 * box when the rooms cannot be joined straight. CutConnectionBounds then widens the box to a
 * minimum and, unless fullConnection is set, narrows it at random across the passage. The position
 * properties and gizmo methods shift boundsRect by start's origin.
 */
using UnityEngine;

[System.Serializable]
public class Connection
{
    /// <summary>
    /// Shared by all instances, and each PrepareConnection call takes the next value.
    /// </summary>
    static int CONNECTION_ID = 0;

    public enum ConnectionType
    {
        Horizontal,
        Vertical,
        Diagonal
    }

    public Chunk a;
    public Chunk b;

    public int id;

    public RectInt boundsRect;
    public ConnectionType connectionType;

    public bool fullConnection = false;

    public Chunk start;
    public Chunk end;

    int collectionId;

    /// <summary>
    /// boundsRect is local to start, so adding start's origin gives level coordinates.
    /// </summary>
    public Vector2Int position => boundsRect.position + new Vector2Int(start.x * start.width, start.y * start.height);
    public Vector2Int center => position + new Vector2Int(boundsRect.width / 2, boundsRect.height / 2);
    public RectInt connectionBounds =>
        new RectInt(position, boundsRect.size);

    public void DrawConnectionBoundsGizmos(float alpha)
    {
        var color = ColorUtils.IntToColor(id + 3);
        color.a = alpha;
        Gizmos.color = color;

        var rect = start.ConvertChunkRectToPosition(boundsRect);
        GizmosUtils.DrawCubeWithOutline(rect.center, (Vector2) rect.size, color, alpha * .25f, alpha);

        color.a = alpha;
        GizmosUtils.DrawText(GUI.skin, "C: " + boundsRect.size + "\n" + connectionType,
            (Vector2) start.position + boundsRect.center, color, 12, 0);

        Gizmos.DrawWireSphere((Vector2) center, .25f);
    }

    public void DrawConnectionLinesGizmos(float alpha)
    {
        Color color = ColorUtils.IntToColor(id + 3);
        color.a = alpha;
        Gizmos.color = color;

        Gizmos.DrawLine(a.center, b.center);
    }

    public void PrepareConnection()
    {
        collectionId = CONNECTION_ID++;

        var expendOffset = new Vector2Int();

        //case vertical 
        if (a.x == b.x)
        {
            // Same column means a vertical link, and an overlapping box is grown by one chunk
            // height so it reaches from start into end.
            expendOffset.y = a.height;
            start = a.y > b.y ? b : a;
            end = a.y > b.y ? a : b;
            connectionType = ConnectionType.Vertical;
        }
        //case horizontal 
        else
        {
            expendOffset.x = a.width;
            start = a.x > b.x ? b : a;
            end = a.x > b.x ? a : b;
            connectionType = ConnectionType.Horizontal;
        }

        //rooms are overlapping
        if (a.room.Overlaps(b.room))
        {
            //create new bounds from intersection
            boundsRect = a.room.Intersect(b.room);
            //add offset size to it 
            boundsRect.size += expendOffset;
        }
        //rooms are not overlapping
        else
        {
            //case same column
            if (a.x == b.x)
            {
                //start room but on first column
                var newStartRoom = start.room;
                // Stretching start's room over its whole chunk height keeps only its x range, so
                // the test asks whether the rooms share columns.
                newStartRoom.y = 0;
                newStartRoom.height = start.height;

                    if (newStartRoom.Overlaps(end.room))
                    {
                        boundsRect = newStartRoom.Intersect(end.room);

                        // The box runs from start's room bottom to end's room top, with end's y
                        // shifted up by a chunk height; returning here keeps the Vertical type.
                        boundsRect.y = start.room.y;
                        boundsRect.yMax = end.height + end.room.yMax;
                        return;
                    }
            }
            //case same row
            else
            {
                var newStartRoom = start.room;
                // This is the vertical case with x and y swapped, and returning keeps the
                // Horizontal type.
                newStartRoom.x = 0;
                newStartRoom.width = a.width;

                    if (newStartRoom.Overlaps(end.room))
                    {
                        boundsRect = newStartRoom.Intersect(end.room);

                        boundsRect.x = start.room.x;
                        boundsRect.xMax = end.width + end.room.xMax;
                        return;
                    }
            }

            //connection should have no width and height here

            //Closest point
            var moveEndRoom = end.room;
            // Shifting end's room by one chunk puts it in start's coordinates before the closest
            // points are found.
            moveEndRoom.position += expendOffset;

            var closesPoints = start.room.FindClosestPoints(moveEndRoom);
            boundsRect = boundsRect.CaclulateRectFromPoints(closesPoints[0], closesPoints[1]);
            boundsRect.min -= Vector2Int.one;
            boundsRect.max += Vector2Int.one;

            connectionType = ConnectionType.Diagonal;
        }
    }

    public void CutConnectionBounds(int minConnectionHeight)
    {
        if (connectionType == ConnectionType.Diagonal) return; //we dont cut diagonal connection

        //enlarge
        if (boundsRect.width < minConnectionHeight)
        {
            // Growing width and height moves only the right and top edges.
            boundsRect.width = minConnectionHeight;
        }
        if (boundsRect.height < minConnectionHeight)
        {
            boundsRect.height = minConnectionHeight;
        }

        // A full connection keeps the whole enlarged box.
        if (fullConnection) return;

        //cut
        if (a.x == b.x)
        {
            // A vertical link is narrowed across x and a horizontal one across y. Example: xMin 3,
            // xMax 12 and minimum 3 draw start from 3 to 9, then end from start + 3 up to 12.
            int start = ExtendedRandom.Range(boundsRect.xMin, boundsRect.xMax - minConnectionHeight);
            int end = ExtendedRandom.Range(start + minConnectionHeight, boundsRect.xMax);

            boundsRect.xMin = start;
            boundsRect.xMax = end;
        }
        else
        {
            int start = ExtendedRandom.Range(boundsRect.yMin, boundsRect.yMax - minConnectionHeight);
            int end = ExtendedRandom.Range(start + minConnectionHeight, boundsRect.yMax);

            boundsRect.yMin = start;
            boundsRect.yMax = end;
        }
    }
}
