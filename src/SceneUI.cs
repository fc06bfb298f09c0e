/*
 * Drives the in-scene pause and help buttons. Awake registers message handlers, fetches both
 * dialogs and starts a loop that shows the help button each frame only when the help dialog
 * reports help as ready. OnHelpActivated ends that loop, hides the help button and shows the exit
 * icon.
 */
using System.Collections;
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.Networking.Match;

public partial class SceneUI : MonoBehaviour
{
    [SerializeField] GameObject helpButton;
    [SerializeField] GameObject exitIcon;

    PauseDialog pauseDialog;
    HelpDialog helpDialog;

    #region Unity callbacks
    void Awake()
    {
        Messenger.RegisterAll( this );
        pauseDialog = DialogSystem.Instance.GetDialog<PauseDialog>();
        helpDialog = DialogSystem.Instance.GetDialog<HelpDialog>();
        StartCoroutine( "CheckingAdsLoop" );
    }
    #endregion

    #region Public methods

    public void OnPauseClicked()
	{
        pauseDialog.Show();
	}

	public void OnHelpClicked()
    {
        helpDialog.Show();
    }
	#endregion

	#region Private methods
	IEnumerator CheckingAdsLoop()
    {
        while( true )
        {
            // Yielding first means the first check runs on the frame after Awake.
            yield return null;
            helpButton.SetActive( helpDialog.IsHelpReady() );
        }
    }
	#endregion

	#region Message handlers
	[Messenger.Handler( Events.OnHelpActivated )]
	public void OnHelpActivated()
    {
        // The loop is stopped first so it cannot switch helpButton back on during the next frame.
        StopAllCoroutines();
        exitIcon.SetActive( true );
        helpButton.SetActive( false );
    }
	#endregion
}
