/*
 * Builds a 2D physics rope from points in the object's local space. Rebuild removes the old
 * children and creates a body at the first point. It fills each stretch between consecutive points
 * with box-collider segments chained by hinge or wheel joints. Points flagged as connections get
 * kinematic bodies that pin the rope, and a dynamic body ends it when the last point is not one.
 * UpdatePositions runs every frame, even in edit mode, and feeds the children's positions to the
 * LineRenderer.
 */
using UnityEngine;
using System.Collections.Generic;
using System.Linq;

[RequireComponent(typeof(LineRenderer))]
[ExecuteInEditMode]
public partial class Rope2D : MonoBehaviour
{
    public float edgeRadius;
    public bool useHingeJoint;

    [Tooltip("Connecting nodes using WheelJoints")]
    public bool fixConnectNodes;

    [HideInInspector]
    public LineRenderer lineRenderer;

    public float ropeWidth = 0.25f;
    public float ropeHeight = 0.1f;
    public float mass = 1f;
    public float drag = 0.25f;
    public bool hideInHierarchy = true;

    /// <summary>
    /// These are rope points in local space, and connection marks a point held by a kinematic body.
    /// </summary>
    public List<Node> nodes;


    void Update()
    {
        UpdatePositions();
    }

    public void UpdatePositions()
    {
        lineRenderer.positionCount = transform.childCount;
        int index = 0;
        foreach (Transform child in transform)
            lineRenderer.SetPosition(index++, child.position);
    }

    public void Rebuild()
    {
        //delete prev nodes
        foreach (var t in transform.Cast<Transform>().ToList())
        {
            // Destroy is not allowed in edit mode, so the editor path uses DestroyImmediate, and
            // the child list is copied first since destroying changes it.
            if (Application.isPlaying)
                Destroy(t.gameObject);
            else
                DestroyImmediate(t.gameObject);
        }

        if (lineRenderer == null)
            lineRenderer = GetComponent<LineRenderer>();

        if (nodes == null)
            nodes = new List<Node>();


        // nodes[0] is read here, so the list needs at least one point, and the first body is
        // kinematic only when that point is a connection.
        GameObject connectionNode = BuildNode("ConnectionNode", nodes[0].position, Quaternion.identity);
        Rigidbody2D currentRigidbody2D = BuildRigidbody2D(connectionNode, mass, drag, nodes[0].connection);

        var connectedAnchor = new Vector2(ropeWidth / 2, 0f);

        for (int i = 1; i < nodes.Count; i++)
        {
            Node prevNode = nodes[i - 1];
            Node currentNode = nodes[i];
            // The chain continues from whatever body came last, so a point without the connection
            // flag is just a bend in the rope.
            currentRigidbody2D = BuildChunk(prevNode.position, currentNode.position, ropeWidth, ropeHeight, currentRigidbody2D);

            if (currentNode.connection)
            {
                // A connection point gets a kinematic body jointed to the last segment, and the
                // next stretch hangs from that body.
                GameObject currentNodeGO = BuildNode("ConnectionNode", currentNode.position, Quaternion.identity);
                Rigidbody2D rigidbody2D = BuildRigidbody2D(currentNodeGO, mass, drag, true);

                // Connection bodies use a hinge only when hinges are chosen and fixConnectNodes is
                // off, and use a wheel joint otherwise.
                if (useHingeJoint && !fixConnectNodes)
                {
                    BuildHingeJoint2D(currentNodeGO, currentRigidbody2D, Vector2.zero);
                }
                else
                {
                    BuildWheelJoint2D(currentNodeGO, currentRigidbody2D, Vector2.zero, connectedAnchor);
                }
                currentRigidbody2D = rigidbody2D;

            }
        }

        //set last node and build connection node
        if (!nodes[nodes.Count - 1].connection)
        {
            // A free end gets a dynamic body, so the tail moves under physics.
            GameObject lastConnectionNode = BuildNode("ConnectionNode", nodes[nodes.Count - 1].position, Quaternion.identity);
            BuildRigidbody2D(lastConnectionNode, mass, drag, false);

            if (useHingeJoint && !fixConnectNodes)
            {
                BuildHingeJoint2D(lastConnectionNode, currentRigidbody2D, Vector2.zero);
            }
            else
            {
                BuildWheelJoint2D(lastConnectionNode, currentRigidbody2D, Vector2.zero, connectedAnchor);
            }
        }

        //change hide flags
        if (hideInHierarchy)
        {
            foreach (var t in transform.Cast<Transform>().ToList())
            {
                t.hideFlags = HideFlags.HideInHierarchy;
            }
        }

        UpdatePositions();
    }

    Rigidbody2D BuildChunk(Vector3 start, Vector3 end, float width, float height, Rigidbody2D currentRigidbody2D)
    {
        var segmentVector = (end - start).normalized * width;
        float segmentDistance = Vector3.Distance(end, start);
        // The count is rounded up to whole segments. Example: a distance of 1.1 with width 0.5
        // gives 2 + 1 = 3, and the default span of 2 with width 0.25 gives 8.
        int segmentCount = (int)(segmentDistance / width) + (segmentDistance % width > 0 ? 1 : 0);

        //create new Nodes
        var connectedAnchor = new Vector2(width / 2, 0f);
        //first node has no transform rotation
        var lastPosition = start + segmentVector / 2;
        // Each segment sits half a width past the previous one and is turned so its local x axis
        // follows the stretch.
        Quaternion rotation = Quaternion.FromToRotation(Vector3.right, segmentVector);

        for (int i = 0; i < segmentCount; i++)
        {
            GameObject currentNode = BuildNode("Node" + transform.childCount, lastPosition, rotation);
            Rigidbody2D rigidbody2D = BuildRigidbody2D(currentNode, mass, drag, false);
            BuildBoxCollider2D(currentNode, width, height);

            // With fixConnectNodes set, the first segment of each stretch always takes a wheel
            // joint, and the others use a hinge when useHingeJoint is on.
            if (useHingeJoint && !(i == 0 && fixConnectNodes))
            {
                BuildHingeJoint2D(currentNode, currentRigidbody2D, -connectedAnchor);
            }
            else
            {
                // Against a kinematic connection body the connected anchor is that body's origin,
                // and against a segment it is the segment's right end.
                BuildWheelJoint2D(currentNode, currentRigidbody2D, -connectedAnchor,
                   currentRigidbody2D.isKinematic ? Vector2.zero : connectedAnchor);
            }

            currentRigidbody2D = rigidbody2D;
            lastPosition += segmentVector;
        }

        return currentRigidbody2D;
    }

    BoxCollider2D BuildBoxCollider2D(GameObject node, float width, float height)
    {
        BoxCollider2D boxCollider2D = node.AddComponent<BoxCollider2D>();
        boxCollider2D.size = new Vector2(width, height);
        boxCollider2D.edgeRadius = edgeRadius;
        return boxCollider2D;
    }

    Rigidbody2D BuildRigidbody2D(GameObject node, float mass, float linearDrag, bool isKinematic)
    {
        var rigidbody2D = node.AddComponent<Rigidbody2D>();
        rigidbody2D.isKinematic = isKinematic;
        rigidbody2D.mass = mass;
        rigidbody2D.drag = linearDrag;
        return rigidbody2D;
    }

    HingeJoint2D BuildHingeJoint2D(GameObject node, Rigidbody2D connectedBody, Vector2 anchor)
    {
        var hingeJoint2D = node.AddComponent<HingeJoint2D>();
        hingeJoint2D.connectedBody = connectedBody;
        hingeJoint2D.anchor = anchor;
        return hingeJoint2D;
    }

    WheelJoint2D BuildWheelJoint2D(GameObject node, Rigidbody2D connectedBody, Vector2 anchor, Vector2 connectedAnchor)
    {
        var wheelJoint2D = node.AddComponent<WheelJoint2D>();
        wheelJoint2D.connectedBody = connectedBody;
        wheelJoint2D.anchor = anchor;
        wheelJoint2D.connectedAnchor = connectedAnchor;
        wheelJoint2D.suspension = new JointSuspension2D() { dampingRatio = 1f, frequency = 25, angle = 0 };

        return wheelJoint2D;
    }

    GameObject BuildNode(string nodeName, Vector3 position, Quaternion rotation)
    {
        var node = new GameObject(nodeName);
        node.transform.SetParent(transform);
        node.transform.localPosition = position;
        node.transform.localRotation = rotation;
        node.layer = gameObject.layer;

        return node;
    }

    /// <summary>
    /// Unity calls Reset when the component is added or reset, which gives a default rope from (-1,
    /// 0, 0) to (1, 0, 0) pinned at both ends.
    /// </summary>
    void Reset()
    {
        //add a start and end node
        nodes = new List<Node>()
        {
            new Node() {position = Vector3.left , connection = true },
            new Node() {position = Vector3.right , connection = true},
        };
        Rebuild();
    }

    [System.Serializable]
    public class Node
    {
        public Vector3 position;
        public bool connection;
    }
}
