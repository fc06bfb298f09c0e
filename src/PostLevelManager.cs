/*
 * Runs the post-level screen. Awake reads the level's results from Mail. Start spawns the chosen
 * skin inside the lift with physics and input turned off, then animates the lift to the centre
 * point, shows the completion dialog and counts the coins up. The buttons hide the dialog and move
 * the lift out, then load the next scene once that move has finished.
 */
using UnityEngine;
using DG.Tweening;
using System;
using UnityEngine.UI;

public class PostLevelManager : MonoBehaviour
{
    #region Public fields
    public int coins = 0;
    public int deaths = 0;
    public bool end = false;
    public bool generator = false;
    public TimeSpan time = new TimeSpan(0,0,0,0);
    public int enemies = 0;
    #endregion

    #region Serialized fields
    [SerializeField]
    Transform lift;

    [SerializeField]
    Transform centerPoint;

    [SerializeField]
    Transform outPoint;

    [SerializeField]
    DialogPanel completeDialog;

    [SerializeField]
    Text coinText;

    [SerializeField]
    Text deathsText;

    [SerializeField]
    Text timeText;

    [SerializeField]
    Text enemiesText;

    #endregion

    #region Private fields
    /// <summary>
    /// The spawned player is placed this far below the lift's position; as a child of the lift it
    /// then moves with it.
    /// </summary>
    Vector3 offset = new Vector3(0, -1.175f);
    float moveTime = 2;
    float dialogDelay = 1;
    int levelNumber = -1;
    int complexity = -1;

    // Dialogs
    DisconnectDialog disconnectDialog;
    #endregion

    #region Unity callbacks
    void Awake()
    {
        // Each key is read with the field's current value passed as the second argument; for
        // example, levelNumber and complexity pass -1.
        coins = Mail.GetPackage<int>("Coins", coins);
        end = Mail.GetPackage<bool>("End", end);
        generator = Mail.GetPackage<bool>("Generator", generator);
        time = Mail.GetPackage<TimeSpan>("Time", time);
        deaths = Mail.GetPackage<int>("Deaths", deaths);
        enemies = Mail.GetPackage<int>("Enemies", enemies);
        levelNumber = Mail.GetPackage<int>("LevelNumber", levelNumber);
        complexity = Mail.GetPackage<int>("Complexity", complexity);
        if (generator)
        {
            // Only generated levels sync their seed, using the level number and complexity read
            // above.
            MyNetworkManager.instance.SyncSeed(levelNumber, complexity);
        }

        disconnectDialog = DialogSystem.Instance.GetDialog<DisconnectDialog>();
    }

    void Start()
    {
        // Parenting to the lift makes the lift's tweens carry the player along.
        GameObject player = Instantiate(GameManager.Instance.FindSkinViewDataById(GameManager.Data.main.skinId).prefab, lift.transform);
        player.transform.position = lift.transform.position + offset;
        // With physics and input off, the spawned skin stays a static passenger instead of a
        // playable character.
        player.GetComponent<Rigidbody2D>().simulated = false;
        player.GetComponent<PlayerInput>().enabled = false;

        DoStartAnimation();

        deathsText.text = deaths.ToString();
        // Cutting at the first dot removes the fractional seconds, e.g. "00:01:23.4560000" becomes
        // "00:01:23".
        timeText.text = time.ToString().Split('.')[0];
        enemiesText.text = enemies.ToString();
    }
    #endregion

    #region Private methods
    void DoStartAnimation()
    {
        // The closures capture value, and the tween drives it from 0 to coins over 1 s. The lift
        // moves for 2 s, the dialog appears at 1 s, and counting runs from 1.25 s to 2.25 s.
        int value = 0;
        lift.transform.DOMove(centerPoint.position, moveTime).SetEase(Ease.OutSine);
        DOTween.Sequence().AppendInterval(dialogDelay).AppendCallback(() => 
        {
            completeDialog.Show();
        }).AppendInterval(0.25f).Append(DOTween.To(()=> value, (newValue) => 
        {
            value = newValue;
            coinText.text = value.ToString();
        }, coins, 1));
    }
    #endregion

    #region Public methods
    public void OnHomeClicked()
    {
        // While clientEnabled is true, Home opens the disconnect dialog instead of leaving
        // directly.
        if (MyNetworkManager.instance.clientEnabled)
        {
            disconnectDialog.Show();
        }
        else
        {
            DoEndAnimation(Scenes.Home);
        }
    }

    public void OnContinueClicked()
    {
        // Continue does nothing while clientEnabled is true.
        if (MyNetworkManager.instance.clientEnabled) return;

        // generator is checked before end, so a run with both flags set goes to Generator.
        if (generator)
        {
            DoEndAnimation(Scenes.Generator);
        }
        else if (end)
        {
            DoEndAnimation(Scenes.Home);
        }
        else
        {
            // Otherwise, the scene of the level stored in currentLevelId is loaded.
            DoEndAnimation(GameManager.Instance.FindLevelViewDataById(GameManager.Instance.currentLevelId).scene);
        }
    }

    public void DoEndAnimation(string nextScene)
    {
        completeDialog.Hide();
        lift.transform.DOMove(outPoint.position, moveTime).SetEase(Ease.InSine);
        // The load waits moveTime, the same length as the lift's exit tween, so the scene changes
        // as the lift reaches outPoint.
        DOTween.Sequence().AppendInterval(moveTime).AppendCallback(() =>
        {
            Scenes.LoadScene(nextScene);
        });
    }
    #endregion
}
