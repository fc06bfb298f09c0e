/*
 * A networked coin. When something enters its trigger on the server, an RPC tells every client to
 * raise the coin-collected message, play the coin effect and destroy its own copy.
 */
using UnityEngine;
using UnityEngine.Networking;

[RequireComponent(typeof(Renderer))]
public partial class Coin : NetworkBehaviour
{
    [SerializeField]
    private float speed = 1f;

    [SerializeField]
    private float amplitude = 0.3f;

    private float random;
    private Vector3 start;
    private new Renderer renderer;

    private void Start()
    {
        // Random.value is in [0, 1] and is written to this coin's own material's _Random property.
        random = Random.value;
        renderer = GetComponent<Renderer>();
        renderer.material.SetFloat("_Random", random);

        start = transform.position;
    }

    private void OnTriggerEnter2D(Collider2D other)
    {
        // Clients ignore the trigger, so the collection is announced only once, from the server.
        if(!isServer)
        {
            return;
        }

        RpcCoinCollect();
    }

    [ClientRpc]
    private void RpcCoinCollect()
    {
        Messenger.Invoke(Events.OnCoinCollected);
        SceneSingleton<SceneEffects>.sceneInstance.PlayCoin(transform.position);
        Destroy(gameObject);
    }
}
