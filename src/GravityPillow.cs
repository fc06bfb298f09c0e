/*
 * Holds a rigidbody up like a cushion. Each physics step in which the child BottomChecker reports
 * a hit, it pushes the body upward, harder the closer the hit, and damps its vertical speed.
 */
using UnityEngine;

[RequireComponent(typeof(Rigidbody2D))]
public class GravityPillow : MonoBehaviour
{
    private Rigidbody2D rigidbody2D;

    [SerializeField]
    private float repulsion;

    private BottomChecker horizontalChecker;

    private void Awake()
    {
        rigidbody2D = GetComponent<Rigidbody2D>();
        horizontalChecker = this.GetRequiredComponentInChildren<BottomChecker>();
    }

    private void Start()
    {
    }

    private void FixedUpdate()
    {
        ApplyRepusion();
    }

    private void ApplyRepusion()
    {
        if (horizontalChecker.any)
        {
            // With repulsion 10 and a hit at half the ray length, the impulse is 10 * (1 - 0.5) =
            // 5, upward.
            rigidbody2D.AddForce(repulsion * Vector2.up * (1 - horizontalChecker.distance / horizontalChecker.RayLength), ForceMode2D.Impulse);

            Vector2 velocity = rigidbody2D.velocity;
            velocity.y = Mathf.Lerp(velocity.y, 0f, 0.075f);
            rigidbody2D.velocity = velocity;
        }
    }
}
