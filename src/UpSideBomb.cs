/*
 * A bomb that goes off once, the first time its detector reports a target. It switches its sprite,
 * and on the server it spawns bombCount networked bomb bodies fanned over a quarter circle. After
 * detonationDelay seconds, still on the server, it links pairs of bomb positions through
 * bombConnector and destroys the bombs. isDetonated makes any later detection do nothing.
 */
using UnityEngine;
using UnityEngine.Networking;
using System.Collections;
using System.Linq;

[RequireComponent(typeof(RayDetector))]
[RequireComponent(typeof(SpriteSwitcher))]
public class UpsideBomb : NetworkBehaviour
{
    private DetectorBase detector;
    private SpriteSwitcher spriteSwitcher;
    private bool isDetonated;
    public Rigidbody2D bombPfb;
    public float detonationDelay = 3f;
    public int bombCount = 16;
    public float force = 2f;
    private Transform[] bombs;
    public BombConnector bombConnector;
    private void Awake()
    {
        // bombCount must not grow after Awake, because SpawnBombs fills indices up to bombCount.
        bombs = new Transform[bombCount];
        spriteSwitcher = GetComponent<SpriteSwitcher>();
        detector = GetComponent<DetectorBase>();
    }

    private void Start()
    {
        detector.OnTargetDetected += OnTargetDetected;
    }

    protected void Activate()
    {
        SpawnBombs();
        spriteSwitcher.Switch();

        if (isServer)
        {
            StartCoroutine("Explose");
        }
    }

    IEnumerator ActivateWithDelay()
    {
        yield return new WaitForSeconds(0.5f);
    }

    IEnumerator Explose()
    {
        yield return new WaitForSeconds(detonationDelay);
        Effect(bombs.Select(x => x.position).ToArray());
        foreach (Transform bomb in bombs)
        {
            NetworkServer.Destroy(bomb.gameObject);
        }
    }

    public void Effect(Vector3[] positions)
    {
        // Pairs neighboring positions, 1 with 0, 3 with 2 and so on; with an odd count the last
        // position is left unpaired.
        for (int i = 1; i < positions.Length; i += 2)
        {
            bombConnector.Connect(positions[i], positions[i - 1]);
        }
    }

    [ServerCallback]
    public void SpawnBombs()
    {
        if (!NetworkServer.active)
        {
            return;
        }

        for (int i = 0; i < bombCount; i++)
        {
            Rigidbody2D bomb = Instantiate(bombPfb, transform.position, Quaternion.identity);
            // Angles run from -45 degrees for i = 0 toward -135. With 16 bombs, i = 8 gives
            // -8/16*90 - 45 = -90, which is straight down.
            bomb.velocity = Rotate(Vector2.right, -(float)i / bombCount * 90f - 45f).normalized * force;
            bombs[i] = bomb.transform;
            NetworkServer.Spawn(bomb.gameObject);
        }
    }

    /// <summary>
    /// A standard 2D rotation; positive degrees turn counterclockwise.
    /// </summary>
    public Vector2 Rotate(Vector2 v, float degrees)
    {
        float sin = Mathf.Sin(degrees * Mathf.Deg2Rad);
        float cos = Mathf.Cos(degrees * Mathf.Deg2Rad);

        float tx = v.x;
        float ty = v.y;
        v.x = (cos * tx) - (sin * ty);
        v.y = (sin * tx) + (cos * ty);
        return v;
    }

    private void OnTargetDetected(GameObject target)
    {
        if(isDetonated)
        {
            return;
        }

        isDetonated = true;        

        Activate();
    }
}
