/*
 * Turns directional input and jump requests into Rigidbody2D velocity changes for a platformer
 * character, using the contact flags from Controller2D. FixedUpdate picks a horizontal smoothing
 * time by contact, applies wall sliding, then derives an animation state and facing. ChangeState
 * and ChangeDirection publish those through onStateChanged and onDirectionChanged. Jump chooses
 * between a wall jump, a ground jump and one air jump. Other clients replay the input: the local
 * player calls SetAxis and Jump directly and also sends Commands, and the ClientRpcs skip the
 * local player so it does not act twice.
 */
using UnityEngine;

using UnityEngine.Networking;

[RequireComponent(typeof(Rigidbody2D))]
[RequireComponent(typeof(Controller2D))]
public partial class Player : NetworkBehaviour
{
    public float maxJumpVelocity = 20.5f;
    public float minJumpVelocity = 15;
    public float moveVelocity = 6;

    public float accelerationTimeAirborne = .2f;
    public float accelerationTimeGrounded = .1f;

    public Vector2 wallJumpClimb = new Vector2(7.5f, 16f);
    public Vector2 wallJumpOff = new Vector2(8.5f, 7f);
    public Vector2 wallLeap = new Vector2(18f, 17f);

    public float wallSlideVelocity = 3f;
    public float wallStickTime = .25f;

    public bool fullControl = true;

    public PlayerState state = PlayerState.Standing;

    /// <summary>
    /// Seconds of pressing away from the wall left before the body stops being held against it.
    /// </summary>
    float timeToWallUnstick;
    float velocityXSmoothing;
    Vector2 directionalInput;

    Controller2D controller;
    Rigidbody2D ridRigidbody2D;

    /// <summary>
    /// Marks the single air jump as used; any ground or wall contact in FixedUpdate clears it.
    /// </summary>
    bool secondJump = false;
    public bool wallSliding;
    /// <summary>
    /// Set in HandleWallSliding to -1 for a left wall and 1 otherwise, and read later by Jump.
    /// </summary>
    int wallDirX;

    public System.Action<PlayerState, PlayerState> onStateChanged;
    public System.Action<int> onDirectionChanged;

    /// <summary>
    /// Last published facing; it starts at 0, so the first nonzero faceDir is always published.
    /// </summary>
    int direction;

    private void Awake()
    {
        controller = GetComponent<Controller2D>();
        ridRigidbody2D = GetComponent<Rigidbody2D>();
    }

    void FixedUpdate() {


        if (controller.collisions.below || controller.collisions.left || controller.collisions.right) {
            secondJump = false;
        }

        if (controller.collisions.left || controller.collisions.right) {
            // Against a wall the smoothing time is zero, the shortest possible; on the ground it
            // is 0.1 s and in the air 0.2 s.
            SetHorizontalVelocity(CalculateVelocity(0));
        }
        else if (controller.collisions.below) {
            SetHorizontalVelocity(CalculateVelocity(accelerationTimeGrounded));
        }
        else {
            SetHorizontalVelocity(CalculateVelocity(accelerationTimeAirborne));
        }

        if (fullControl) {
            HandleWallSliding ();
        }

        // Animation
        if (controller.collisions.below && ridRigidbody2D.velocity.y > -.1f)
        {
            if (directionalInput.x != 0)
            {
                ChangeState(PlayerState.Running);
            }
            else
            {
                ChangeState(PlayerState.Standing);
            }
        }
        else if(ridRigidbody2D.velocity.y < -.1f && !(controller.collisions.left || controller.collisions.right))
        {
            ChangeState(PlayerState.Falling);
        }

        ChangeDirection(controller.collisions.faceDir);

    }

    public void SetAxis(Vector2 input)
    {
        directionalInput = input;
    }

    public void Jump()
    {
        // Example with a wall on the right (wallDirX 1): holding right climbs at (-7.5, 16), no
        // input jumps off at (-8.5, 7), and holding left leaps at (-18, 17).
        if (fullControl && (controller.collisions.left || controller.collisions.right) && !controller.collisions.below)
        {
            if (wallDirX == directionalInput.x)
            {
                SetFullVelocity(-wallDirX * wallJumpClimb.x, wallJumpClimb.y);
            }
            else if (directionalInput.x == 0)
            {
                SetFullVelocity(-wallDirX * wallJumpOff.x, wallJumpOff.y);
            }
            else
            {
                SetFullVelocity(-wallDirX * wallLeap.x, wallLeap.y);
            }

            // Flipping faceDir makes the next step's wall rays look away from the wall just left.
            controller.collisions.faceDir = -controller.collisions.faceDir;
            ChangeDirection(controller.collisions.faceDir);
            ChangeState(PlayerState.WallJumping);

        }
        else if (controller.collisions.below)
        {
            SetVerticalVelocity(maxJumpVelocity);

            // A ground jump while moving faster than 0.5 horizontally uses the SecondJumping
            // state; forcibly re-raises the event on repeated jumps.
            if (Mathf.Abs(ridRigidbody2D.velocity.x) > 0.5f)
            {
                ChangeState(PlayerState.SecondJumping, true);
            }
            else
            {
                ChangeState(PlayerState.Jumping, true);
            }
        }
        else if (!secondJump && !(controller.collisions.below || controller.collisions.left || controller.collisions.right)) {
            SetVerticalVelocity(maxJumpVelocity);

            secondJump = true;

            if (Mathf.Abs(directionalInput.x) > 0)
            {
                ChangeState(PlayerState.SecondJumping, true);
            }
            else
            {
                ChangeState(PlayerState.Jumping, true);
            }
        }
    }

    void HandleWallSliding()
    {
        // The value is computed before the contact check, so with no wall it stays 1.
        wallDirX = (controller.collisions.left) ? -1 : 1;
        wallSliding = false;

        if ((controller.collisions.left || controller.collisions.right) && !controller.collisions.below)
        {
            if (ridRigidbody2D.velocity.y < 0)
            {
                wallSliding = true;

                // Caps the descent speed, for example a fall at -10 becomes -3 with the defaults.
                if (ridRigidbody2D.velocity.y < -wallSlideVelocity)
                {
                    SetVerticalVelocity(-wallSlideVelocity);
                }

                if (timeToWallUnstick > 0)
                {
                    // Clearing the SmoothDamp rate keeps a stale speed from carrying into the next
                    // smoothing call.
                    velocityXSmoothing = 0;
                    SetHorizontalVelocity(0);

                    // Only pressing away from the wall runs the timer down; no input or pressing
                    // toward the wall refills it.
                    if (directionalInput.x != wallDirX && directionalInput.x != 0)
                    {
                        timeToWallUnstick -= Time.deltaTime;
                    }
                    else
                    {
                        timeToWallUnstick = wallStickTime;
                    }
                }
                else
                {
                    // When the timer has run out, this step leaves velocity x unchanged and
                    // refills the timer.
                    timeToWallUnstick = wallStickTime;
                }

                ChangeState(PlayerState.Sliding);
            }
        }
    }

    /// <summary>
    /// Each setter copies the velocity, changes the chosen parts and writes it back, so the other
    /// component is kept.
    /// </summary>
    void SetFullVelocity(float x, float y)
    {
        Vector2 v = ridRigidbody2D.velocity;
        v.x = x;
        v.y = y;
        ridRigidbody2D.velocity = v;
    }

    void SetHorizontalVelocity(float x)
    {
        Vector2 v = ridRigidbody2D.velocity;
        v.x = x;
        ridRigidbody2D.velocity = v;
    }

    void SetVerticalVelocity(float y)
    {
        Vector2 v = ridRigidbody2D.velocity;
        v.y = y;
        ridRigidbody2D.velocity = v;
    }

    float CalculateVelocity(float acceleration)
    {
        // The parameter is a SmoothDamp smoothing time in seconds; for example, input -1 targets
        // -6 with the defaults.
        float targetVelocity = directionalInput.x * moveVelocity;
        return Mathf.SmoothDamp(ridRigidbody2D.velocity.x, targetVelocity, ref velocityXSmoothing, acceleration);
    }

    [Command]
    public void CmdJump()
    {
        RpcJump();
    }

    [ClientRpc]
    public void RpcJump()
    {
        // The local player already acted when PlayerInput called Jump directly.
        if (isLocalPlayer)
        {
            return;
        }
        Jump();
    }

    [Command]
    public void CmdSetAxis(Vector2 input)
    {
        RpcSetAxis(input);
    }

    [ClientRpc]
    public void RpcSetAxis(Vector2 input)
    {
        if (isLocalPlayer)
        {
            return;
        }
        SetAxis(input);
    }

    public void ChangeState(PlayerState nextState, bool forcibly = false)
    {
        PlayerState lastState = state;

        // Without forcibly, asking for the current state does nothing, so listeners fire only on
        // real changes.
        if(state == nextState && !forcibly)
        {
            return;
        }

        state = nextState;
        onStateChanged?.Invoke(lastState, nextState);
    }

    public void ChangeDirection(int direct, bool forcibly = false)
    {
        if (direction == direct && !forcibly)
        {
            return;
        }

        // A zero direction is ignored, so listeners never receive 0, which PlayerAnimation would
        // write into the x scale.
        if (direct == 0)
        {
            return;
        }
        direction = direct;
        onDirectionChanged?.Invoke(direct);
    }

    public void Reset()
    {
        // Both calls are forced so listeners resync even if the values are unchanged.
        ChangeState(PlayerState.Standing, true);
        ChangeDirection(1, true);

    }
}
