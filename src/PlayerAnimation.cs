/*
 * Drives a child Spine SkeletonAnimation from Player and Hands events. A state change sets a track
 * 0 animation chosen by the state and by whether the hands hold an item, which picks the _Item
 * variant. A hands change plays a throw on track 1 when a throwable is released, then replays the
 * last state so the base animation switches variant. A direction change is stored and applied in
 * Update by setting localScale.x to ±1, which mirrors the whole object.
 */
using UnityEngine;

using Spine;

[RequireComponent(typeof(Player))]
[RequireComponent(typeof(Hands))]
public class PlayerAnimation : MonoBehaviour {

    Player player;
    Hands hands;
    Spine.Unity.SkeletonAnimation anim;

    bool stateChanged;
    bool directionChanged;

    int direction;

    PlayerState lastState;
    PlayerState nextState;

    private void Awake()
    {
        hands = GetComponent<Hands>();
        player = GetComponent<Player>();
        anim = this.GetRequiredComponentInChildren<Spine.Unity.SkeletonAnimation>();
    }

    private void Start()
    {
        // Subscribes here, after Awake has cached player and hands.
        player.onStateChanged += OnStateChanged;
        player.onDirectionChanged += OnDirectionChanged;
        hands.OnHandsChanged += OnHandsChanged;
    }

    // Update is called once per frame
    void Update() {
        if (directionChanged)
        {
            // direction is only ±1, so the x scale becomes exactly -1 or 1 whatever its earlier
            // size.
            transform.localScale = new Vector3(direction, transform.localScale.y, transform.localScale.z);
            directionChanged = false;
        }

        if (stateChanged)
        {
            stateChanged = false;
        }
    }

    void OnHandsChanged(bool hasItem, ItemType type)
    {
        if (!hasItem && type == ItemType.Throwable)
        {
            // Track 1 plays once on top of track 0, so the throw overlays the current base
            // animation.
            anim.state.SetAnimation(1, "Throw_Item", false);
        }
        // Before any state event, both stored states hold their default values.
        OnStateChanged(lastState, nextState);
    }

    void OnStateChanged(PlayerState last, PlayerState next)
    {
        lastState = last;
        nextState = next;

        switch (nextState)
        {
            case PlayerState.Standing:
                anim.state.SetAnimation(0, hands.hasItem ? "StopRun_Item" : "StopRun", false);
                // Queues the looping idle after the stop animation, with a 0.25 delay.
                anim.state.AddAnimation(0, hands.hasItem ? "Edle_Item" : "Edle", true, 0.25f);
                break;
            case PlayerState.Falling:
                anim.state.SetAnimation(0, hands.hasItem ? "Fall_Item" : "Fall", true);
                break;
            case PlayerState.Jumping:
                anim.state.SetAnimation(0, hands.hasItem ? "Jump_Item" : "Jump", false);
                break;
            case PlayerState.WallJumping:
                anim.state.SetAnimation(0, hands.hasItem ? "WallJump_Item" : "WallJump", false);
                break;
            case PlayerState.SecondJumping:
                anim.state.SetAnimation(0, hands.hasItem ? "SecondJump_Item" : "SecondJump", false);
                break;
            case PlayerState.Sliding:
                anim.state.SetAnimation(0, hands.hasItem ? "Slide_Item" : "Slide", true);
                break;
            case PlayerState.Running:
                anim.state.SetAnimation(0, hands.hasItem ? "Run_Item" : "Run", true);
                break;
        }
        stateChanged = true;
    }

    void OnDirectionChanged(int dir)
    {
        direction = dir;
        directionChanged = true;
    }
}
