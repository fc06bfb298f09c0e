/*
 * Replaces the SpriteRenderer's sprite with the serialized one when Switch is called; further
 * calls change nothing.
 */
using UnityEngine;

[RequireComponent(typeof(SpriteRenderer))]
public class SpriteSwitcher : MonoBehaviour
{
    [SerializeField]
    private Sprite sprite;

    private SpriteRenderer spriteRenderer;

    private void Awake()
    {
        spriteRenderer = GetComponent<SpriteRenderer>();
    }

    public void Switch()
    {
        spriteRenderer.sprite = sprite;
    }
}
