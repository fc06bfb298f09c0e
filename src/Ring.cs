/*
 * Plays a particle effect and a toast when a collider leaves the trigger more than tolerance below
 * the height recorded at the last entry.
 */
using UnityEngine;

public class Ring : MonoBehaviour
{
    public ParticleSystem goalParticle;
    public float tolerance;
    float positionY;

    // Use this for initialization
    void Start()
    {
    }

    void OnTriggerEnter2D(Collider2D other)
    {
        positionY = other.transform.position.y;
    }

    void OnTriggerExit2D(Collider2D other)
    {
        if( positionY - tolerance > other.transform.position.y) Goal();
    }

    private void Goal()
    {
        goalParticle.Play();
        Toast.Show("Goal!");
    }
}
