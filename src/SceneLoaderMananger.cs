/*
 * Loading-screen driver: reads the target scene and the mode from the active scene's Mail
 * packages, falling back to the serialized values. After a short wait it either starts the load
 * itself or waits for the network manager's operation, copying its progress into the slider each
 * frame.
 */
using UnityEngine;
using UnityEngine.UI;
using UnityEngine.SceneManagement;
using System.Collections;

public class SceneLoaderMananger : MonoBehaviour
{
    [SerializeField]
    Slider loadingSlider;

    [SerializeField]
    string loadingScene = "Home";

    [SerializeField]
    bool useNetworkAsync;

    void Start()
    {
        loadingScene = Mail.GetPackage<string>("LoadingScene", loadingScene);
        useNetworkAsync = Mail.GetPackage<bool>("UseNetworkAsync", useNetworkAsync);

        if (useNetworkAsync)
            StartCoroutine("LoadNetworkScene");
        else
            StartCoroutine("LoadNewScene");

    }

    IEnumerator LoadNewScene()
    {
        yield return new WaitForSeconds(0.25f);

        AsyncOperation async = SceneManager.LoadSceneAsync(loadingScene);

        while (!async.isDone)
        {
            loadingSlider.value = async.progress;

            yield return null;
        }
    }

    IEnumerator LoadNetworkScene()
    {
        yield return new WaitForSeconds(0.25f);

        AsyncOperation async = null;

        // Polls each frame until the network manager exposes its load operation.
        while(async==null)
        {
            async = MyNetworkManager.instance.loadingSceneAsync;

            yield return null;
        }
        while (!async.isDone)
        {
            loadingSlider.value = async.progress;

            yield return null;
        }
    }
}
