/*
 * Start and Update are empty, so the component does nothing at run time.
 */
using UnityEngine;

public class CanvasWorld : MonoBehaviour
{
    private void Start()
    {
    }

    private void Update()
    {
    }
}
