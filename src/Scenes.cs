/*
 * Holds scene names and a loader that sends every scene change through the network manager's
 * ServerChangeScene, so connected clients load the same scene.
 */
using UnityEngine.Networking;

public static class Scenes
{
	public const string Home = "Home";

	public const string Generator = "Generator";

	public const string PostLevel = "PostLevel";

	public const string SceneLoader = "SceneLoader";

	public const string NetworkLobby = "NetworkLobby";

	public static void LoadScene( string sceneName )
    {
        NetworkManager.singleton.ServerChangeScene( sceneName );
    }
}
