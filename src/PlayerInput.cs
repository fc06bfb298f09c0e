/*
 * Reads CnControls buttons each frame for the local player only. Movement and jump go to Player
 * directly and are also sent by Command so remote copies replay them; the hands button goes only
 * through the server.
 */
using UnityEngine;

using UnityEngine.Networking;
using CnControls;

[RequireComponent(typeof(Hands))]
[RequireComponent(typeof(Player))]
public partial class PlayerInput : NetworkBehaviour {

    Player player;
    Hands hands;
    Vector2 directionalInput;

    private void Start()
    {
        player = GetComponent<Player>();
        hands = GetComponent<Hands>();
    }

    void Update() {
        // Only the owning client reads input; other copies are driven by RPCs.
        if (!isLocalPlayer)
        {
            return;
        }

        directionalInput = Vector2.zero;

        directionalInput.x = CnInputManager.GetButton("Left") ? -1 : 0;

        // When Left and Right are both held, Right wins and x is 1.
        directionalInput.x = CnInputManager.GetButton("Right") ? 1 : directionalInput.x;
        player.SetAxis(directionalInput);
        // Sent every frame, even when the input has not changed.
        player.CmdSetAxis(directionalInput);

        if (CnInputManager.GetButtonDown("Jump"))
        {
            // Jump
            player.Jump();
            player.CmdJump();
        }
        // There is no local call here; the item changes only when the server's RPC arrives, this
        // client included.
        if (CnInputManager.GetButtonDown("Hands"))
        {
            // Grap or Drop or Throw
            hands.CmdAction();
        }
    }

}
