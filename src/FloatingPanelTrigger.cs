/*
 * Shows the panel when any 2D collider enters this trigger and hides it when any collider leaves,
 * whichever body it is.
 */
using UnityEngine;

[RequireComponent(typeof(BoxCollider2D))]
public class FloatingPanelTrigger : MonoBehaviour {
    [SerializeField] FloatingPanel floatingPanel;

	void OnTriggerEnter2D(Collider2D other)
    {
        floatingPanel.Show();
    }

    void OnTriggerExit2D(Collider2D other)
    {
        floatingPanel.Hide();
    }
}
