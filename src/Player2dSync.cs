/*
 * Synchronizes a player's 2D rigidbody: the owning client sends its position and velocity to the
 * server every physics step, the server relays them to all clients, and every other copy eases
 * toward the last values received.
 */
using UnityEngine;
using UnityEngine.Networking;

[RequireComponent(typeof(Rigidbody2D))]
public partial class Player2dSync : NetworkBehaviour {

    Rigidbody2D rb2D;
    float lerpRate = 30f;

    Vector2 syncPos;
    Vector2 syncVelocity;

    void Start() {
        rb2D = GetComponent<Rigidbody2D>();
        syncPos = rb2D.position;
        syncVelocity = rb2D.velocity;
    }

    void FixedUpdate() {
        if(isLocalPlayer) {            
            CmdBroadcastPosition(rb2D.position, rb2D.velocity);
        }

        if(isClient) {
            Lerp();
        }
    }

    public void Lerp() {
        if(isLocalPlayer) {
            return;
        }

        // Each step closes lerpRate times the step of the gap; at 30 and a 0.02 s fixed step that
        // is 0.6, so x at 0 heading for 10 moves to 6.
        rb2D.position = Extrapolate(rb2D.position, syncPos, lerpRate * Time.deltaTime);
        rb2D.velocity = Extrapolate(rb2D.velocity, syncVelocity, lerpRate * Time.deltaTime);
    }

    [Command(channel = 0)]
    void CmdBroadcastPosition(Vector2 pos, Vector2 velocity) {
        syncPos = pos;
        syncVelocity = velocity;

        RpcBroadcastPosition(pos, velocity);
    }

    [ClientRpc(channel = 0)]
    void RpcBroadcastPosition(Vector2 pos, Vector2 velocity) {
        // The owner already has these values locally, so its own echo is ignored.
        if(isLocalPlayer) {
            return;
        }

        syncPos = pos;
        syncVelocity = velocity;
    }

    public float Extrapolate(float start, float end, float time) {
        return start + (end - start) * time;
    }

    public Vector2 Extrapolate(Vector2 start, Vector2 end, float time) {
        return start + (end - start) * time;
    }
}
