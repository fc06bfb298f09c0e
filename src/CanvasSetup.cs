/*
 * Points the attached Canvas at the main camera when the component wakes.
 */
using UnityEngine;

[RequireComponent(typeof(Canvas))]
public class CanvasSetup : MonoBehaviour
{
    private Canvas canvas;

    private void Awake()
    {
        canvas = GetComponent<Canvas>();

        canvas.worldCamera = Camera.main;
    }
}
