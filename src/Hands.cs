/*
 * Holds at most one Item at a Spine bone of the character and moves it to that bone every frame.
 * Pickup and drop are decided on the server: CmdAction either finds an item within radius on
 * itemMask and broadcasts RpcTakeItem, or broadcasts RpcPutItem with the body velocity. Every
 * client then runs TakeItem or PutItem locally, which call the item's own handlers, update hasItem
 * and raise OnHandsChanged. Reset sets valid and subscribes to the renderer's rebuild so the bone
 * gets looked up again. Dying or network destruction drops the item.
 */
using UnityEngine;

using UnityEngine.Networking;

public partial class Hands : NetworkBehaviour
{
    /// <summary>
    /// The empty default handler lets the event be raised without a null check.
    /// </summary>
    public event System.Action<bool, ItemType> OnHandsChanged = (a, b) => { };

    public Spine.Unity.SkeletonRenderer skeletonRenderer;
    public LayerMask itemMask;
    public float radius = 0.5f;
    public Vector2 offset;
    /// <summary>
    /// Null while empty-handed; TakeItem and PutItem set and clear it.
    /// </summary>
    Item item;

    [Spine.Unity.SpineBone(dataField: "skeletonRenderer")]
    public string boneName;

    [HideInInspector]
    public bool valid;

    public bool hasItem { get; private set; }

    public Spine.Bone bone;
    Transform skeletonTransform;

    void Awake()
    {
        skeletonRenderer = this.GetRequiredComponentInChildren<Spine.Unity.SkeletonRenderer>();
        skeletonTransform = skeletonRenderer.transform;
        var health = GetComponent<PlayerHealth>();
        health.OnDie += OnDie;
    }
    void LateUpdate()
    {
        if (item != null)
        {
            DoUpdate();
        }
    }

    public void DoUpdate()
    {
        // valid starts false, so the first call only runs Reset and returns; placement begins on
        // the next frame.
        if (!valid)
        {
            Reset();
            return;
        }

        // The bone lookup is cached; Reset clears it so it is found again after a rebuild.
        if (bone == null)
        {
            if (boneName == null || boneName.Length == 0) return;
            bone = skeletonRenderer.skeleton.FindBone(boneName);

            if (bone == null)
            {
                Debug.LogError("Bone not found: " + boneName, this);
                return;
            }
        }

        // Bone coordinates are in skeleton space, so both offsets are added there and
        // TransformPoint converts the sum to world space.
        item.transform.position = skeletonTransform.TransformPoint(new Vector2(bone.WorldX + offset.x, bone.WorldY + offset.y) + item.offset);
        item.transform.rotation = transform.rotation;
    }

    public void OnDie()
    {
        // On a host this local drop runs first, so when the broadcast arrives PutItem finds item
        // null and returns.
        PutItem(GetComponent<Rigidbody2D>().velocity);
        if (isServer)
        {
            RpcPutItem(GetComponent<Rigidbody2D>().velocity);
        }
    }

    [Command]
    public void CmdAction()
    {
        if (item == null)
        {
            // Only the first collider found in the circle is taken.
            Collider2D col = Physics2D.OverlapCircle(transform.position, radius, itemMask);
            if (col)
            {
                RpcTakeItem(col.gameObject);
            }
        }
        else
        {
            RpcPutItem(GetComponent<Rigidbody2D>().velocity);
        }
    }

    [ClientRpc]
    void RpcPutItem(Vector2 velocity)
    {
        PutItem(velocity);
    }

    [ClientRpc]
    void RpcTakeItem(GameObject itemObj)
    {
        TakeItem(itemObj);
    }

    public void TakeItem(GameObject itemObj)
    {
        item = itemObj.GetComponent<Item>();
        // An object without an Item component leaves item null, and nothing changes.
        if (item == null) return;
        item.OnTake(skeletonTransform.transform);
        hasItem = true;
        OnHandsChanged(true, item.type);
    }

    public void PutItem(Vector2 velocity)
    {
        if (item == null) return;
        item.OnPut(velocity);
        hasItem = false;
        // Raised before item is cleared, so listeners still receive the dropped item's type.
        OnHandsChanged(false, item.type);
        item = null;

    }

    public override void OnNetworkDestroy()
    {
        PutItem(GetComponent<Rigidbody2D>().velocity);
    }

    /// <summary>
    /// The renderer argument is ignored; Reset reads the field.
    /// </summary>
    public void HandleResetRenderer(Spine.Unity.SkeletonRenderer skeletonRenderer)
    {
        Reset();
    }

    public void Reset()
    {
        bone = null;

        valid = skeletonRenderer != null && skeletonRenderer.valid;
        if (!valid) return;

        skeletonTransform = skeletonRenderer.transform;

        // Removing before adding keeps repeated Reset calls from stacking duplicate subscriptions.
        skeletonRenderer.OnRebuild -= HandleResetRenderer;
        skeletonRenderer.OnRebuild += HandleResetRenderer;
    }
}
