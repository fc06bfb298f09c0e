/*
 * Server-driven sync for a 2D rigidbody: the server broadcasts position, velocity and rotation
 * every physics step, and non-server copies move part of the way toward the last values received
 * each step.
 */
using UnityEngine;
using UnityEngine.Networking;

[RequireComponent(typeof(Rigidbody2D))]    
public partial class Rigidbody2dSync : NetworkBehaviour {
    Rigidbody2D rb2D;
    float lerpRate = 15f;

    Vector2 syncPos;
    Vector2 syncVelocity;
    float syncRotation;

    void Start() {
        rb2D = GetComponent<Rigidbody2D>();
        syncPos = rb2D.position;
        syncVelocity = rb2D.velocity;
        syncRotation = rb2D.rotation;
    }

    void FixedUpdate() {
        if(isServer) {
            RpcBroadcastPosition(rb2D.position, rb2D.velocity, rb2D.rotation);
        }

        // The server's own copy is the source of the broadcast values, so only pure clients blend.
        if(!isServer) {
            Lerp();
        }
    }

    public void Lerp() {
        // At lerpRate 15 and a 0.02 s step the blend factor is 0.3, so a gap of 10 shrinks to 7 in
        // one step.
        rb2D.position = Extrapolate(rb2D.position, syncPos, lerpRate * Time.deltaTime);
        rb2D.velocity = Extrapolate(rb2D.velocity, syncVelocity, lerpRate * Time.deltaTime);
        rb2D.rotation = Extrapolate(rb2D.rotation, syncRotation, lerpRate * Time.deltaTime);
    }
    
    [ClientRpc(channel = 0)]
    void RpcBroadcastPosition(Vector2 pos, Vector2 velocity, float rotation) {
        syncPos = pos;
        syncVelocity = velocity;
        syncRotation = rotation;
    }

    public float Extrapolate(float start, float end, float time) {
        return start + (end - start) * time;
    }

    public Vector2 Extrapolate(Vector2 start, Vector2 end, float time) {
        return start + (end - start) * time;
    }
}
