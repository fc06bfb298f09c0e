/*
 * Dialog whose buttons quit the application or hide the dialog.
 */
using UnityEngine;

public class ExitDialog : Dialog {

	public void OnExitClicked()
    {
        Application.Quit();
    }

    public void OnExitCancel()
    {
        Hide();
    }
}
