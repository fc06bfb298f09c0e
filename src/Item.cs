/*
 * Base for objects a character can carry. OnTake parents the item to a hand transform, makes its
 * body kinematic and turns off its collider. OnPut detaches it, restores physics and collision,
 * and sets the given velocity. Subclasses call these base methods and add their own behavior.
 */
using UnityEngine;
using UnityEngine.Networking;

[RequireComponent(typeof(Collider2D))]
[RequireComponent(typeof(Rigidbody2D))]


public partial class Item : NetworkBehaviour
{
    public Vector2 offset { get { return handsOffset; } }
    public ItemType type { get { return itemType; } }

    [SerializeField]
    private ItemType itemType;

    [SerializeField]
    private Vector2 handsOffset;

    [SerializeField]
    protected Vector2 throwVelocity;

    private Collider2D collider2D;
    protected Rigidbody2D rigidbody2D;

    protected virtual void Awake()
    {
        rigidbody2D = GetComponent<Rigidbody2D>();
        collider2D = GetComponent<Collider2D>();
    }

    public virtual void OnTake(Transform parent)
    {
        rigidbody2D.isKinematic = true;
        transform.SetParent(parent);
        // Scale is reset after parenting, so the item takes on the parent's scale, including any
        // mirroring.
        transform.localScale = Vector3.one;

        collider2D.enabled = false;
    }

    public virtual void OnPut(Vector2 velocity)
    {
        transform.SetParent(null);
        rigidbody2D.isKinematic = false;

        collider2D.enabled = true;

        rigidbody2D.velocity = velocity;
    }
}
