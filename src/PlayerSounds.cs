/*
 * Plays player movement sounds on one source. Spine animation events named "Step" play the step
 * clip. Player state changes play jump clips, a landing step, or the source's assigned clip while
 * sliding. Subscriptions are made in Start and need a Player component and a SkeletonAnimation in
 * children.
 */
using Spine;
using Spine.Unity;
using UnityEngine;
using Event = Spine.Event;

public class PlayerSounds : MonoBehaviour
{
    private SkeletonAnimation anim;

    private Player player;
    private PlayerState lastState;
    private PlayerState nextState;

    
    public AudioClip step;
    public AudioClip slide;
    public AudioClip jump;

    public AudioSource soundSource;
    private int slideId;

    private void Start()
    {
        player = this.GetRequiredComponent<Player>();
        player.onStateChanged += OnStateChanged;

        anim = this.GetRequiredComponentInChildren<SkeletonAnimation>();
        anim.state.Event += OnEvent;
    }

    private void OnEvent(Spine.AnimationState state, int trackindex, Event e)
    {
        if (e.Data.Name == "Step")
        {
            soundSource.PlayOneShot(step);
        }
    }


    private void OnStateChanged(PlayerState last, PlayerState next)
    {
        lastState = last;
        nextState = next;

        // Any change to a state other than Sliding stops the source, which ends the slide sound
        // started below. The stop comes before the new one-shot, so it does not cut that clip.
        if (next != PlayerState.Sliding)
        {
            soundSource.Stop();
        }

        switch (nextState)
        {
            case PlayerState.None:
                break;
            case PlayerState.Standing:

                // Only a landing from Falling plays a step; reaching Standing from Running or
                // Jumping is silent.
                if (last == PlayerState.Falling)
                {
                    soundSource.PlayOneShot(step);
                }

                break;
            case PlayerState.Running:
                break;
            case PlayerState.Falling:
                break;
            case PlayerState.Jumping:
                soundSource.PlayOneShot(jump);

                break;
            case PlayerState.WallJumping:
                soundSource.PlayOneShot(jump);

                break;
            case PlayerState.Sliding:
                // Play restarts the source's assigned clip, which keeps sounding until the next
                // state change stops it.
                soundSource.Play();
                break;
            case PlayerState.SecondJumping:
                soundSource.PlayOneShot(jump);

                break;
            default:
                // A state not listed above throws.
                throw new System.ArgumentOutOfRangeException();
        }
    }
}
