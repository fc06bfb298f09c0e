/*
 * Colors its sprite for a detection or a miss. Miss(delay) schedules the miss color, and Detection
 * cancels any pending Miss so the detection color is not overwritten.
 */
using UnityEngine;

[RequireComponent(typeof(SpriteRenderer))]
public class Signal : MonoBehaviour
{
    private SpriteRenderer spriteRenderer;

    [SerializeField]
    private Color miss = Color.green;

    [SerializeField]
    private Color detection = Color.red;

    private void Awake()
    {
        spriteRenderer = GetComponent<SpriteRenderer>();
    }

    public void Miss()
    {
        spriteRenderer.color = miss;
    }

    public void Detection()
    {
        CancelInvoke("Miss");
        spriteRenderer.color = detection;
    }

    public void Miss(float delay)
    {
        Invoke("Miss", delay);
    }
}
