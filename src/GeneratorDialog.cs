/*
 * Begin closes the dialog without animation, passes the chosen complexity to the network manager's
 * seed sync and loads the "Generator" scene.
 */
using UnityEngine;
using UnityEngine.Networking;
using UnityEngine.SceneManagement;

public class GeneratorDialog : Dialog
{
    public void Begin(int complexity)
    {
        HideImmediatly();
        MyNetworkManager.instance.SyncSeed(1, complexity);

        Scenes.LoadScene("Generator");

    }
}
