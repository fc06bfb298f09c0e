/*
 * Raises the level-ended message whenever any collider enters the exit's trigger.
 */
using UnityEngine;

[RequireComponent(typeof(BoxCollider2D))]
public class Exit : MonoBehaviour
{
    private void OnTriggerEnter2D(Collider2D other)
    {
        Messenger.Invoke(Events.OnLevelEnded);
    }
}
