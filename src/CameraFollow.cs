/*
 * In each late update, eases the camera toward its target plus offset and adds a Perlin-noise
 * shake. The shake fades linearly over its duration, or holds at full strength while endless
 * shaking is on. DOTween sequences can take over the camera to show a point or to move to a new
 * target. While one runs, isLocked skips the follow step, and the sequence's last callback clears
 * it. targetPosition keeps tracking the target even while locked.
 */
using System;
using UnityEngine;
using DG.Tweening;
using Random = UnityEngine.Random;

public partial class CameraFollow : SceneSingleton<CameraFollow>
{

    public Transform target;
    public float dump;
    public Vector3 offset;


    private Vector3 targetPosition;
    private float shakingTime;
    private float currentTime;
    private bool isLocked;
    private Sequence observer;
    private bool endlessShaking;

    public bool ShakeOnStart;
    [Range(0.00001f, 1f)] public float amplitude = 0.5f;
    [Range(0.00001f, 1f)] public float frequency = 0.5f;

    private void Awake()
    {
        instance = this;
        targetPosition = transform.position;
        
        if (ShakeOnStart)
        {
            // Endless mode sets currentTime once through Shake(1). Shaking then never decreases
            // it, so the shake stays at full amplitude.
            SetEndlessShaking(true);
        }
    }

    public void SetEndlessShaking(bool shake)
    {
        endlessShaking = shake;
        Shake(1);
    }

    // Update is called once per frame
    void LateUpdate()
    {

        if (target != null)
        {
            targetPosition = target.position;
        }

        if (isLocked) return;

        // The blend factor is dump times frame time, so dump 5 at 60 fps closes about 8% of the
        // gap each frame. Lerp clamps factors above 1.
        Vector3 point = Vector3.Lerp(transform.position, targetPosition + offset, dump * Time.deltaTime);


        // The shake is multiplied by timeScale, so it disappears while the game runs at time scale
        // 0.
        transform.position = point +
                             (Vector3) Shaking(amplitude, frequency, Time.time, shakingTime, ref currentTime) *
                             Time.timeScale;
    }

    public void SetTarget(Transform t)
    {
        target = t;
    }

    public void Shake(float time)
    {
        shakingTime = time;
        currentTime = shakingTime;
    }

    private Vector2 Shaking(float amplitude, float frequency, float time, float shakeTime, ref float currentTime)
    {

        if (currentTime <= 0) return Vector2.zero;
        
        if(!endlessShaking)
            currentTime -= Time.deltaTime;
        // Dividing by frequency speeds up sampling as frequency drops. At 0.5, the noise is walked
        // at twice real time.
        var noiseOffset = time / frequency;

        float Xoffset = Mathf.PerlinNoise(noiseOffset / 2f, noiseOffset) - 0.5f;
        float Yoffset = Mathf.PerlinNoise(noiseOffset, noiseOffset / 2f) - 0.5f;
        // Subtracting 0.5 centres each axis near zero. The falloff currentTime/shakeTime gives
        // half amplitude halfway through a 2-second shake.
        return new Vector2(Xoffset, Yoffset) * amplitude * (currentTime / shakeTime);
    }

    public void ShowPoint(Vector3 pos,float flyTime, float stayTime)
    {
        isLocked = true;

        // The return leg goes to targetPosition as it was when ShowPoint was called, not to where
        // the target is by then.
        observer = DOTween.Sequence()
                          .Append(transform.DOMove(pos, flyTime).SetEase(Ease.InOutSine))
                          .AppendInterval(stayTime)
                          .Append(transform.DOMove(targetPosition + offset, flyTime).SetEase(Ease.InOutSine))
                          .AppendCallback(() =>
                          {
                              isLocked = false;
                          });
    }

    public void ComeImmediately(float flyTime)
    {
        // Stops any running sequence before its unlock callback runs, so isLocked keeps its value.
        // Compete is the call that clears it.
        observer.Kill();

        transform.DOMove(targetPosition + offset, flyTime).SetEase(Ease.InOutSine);
    }

    public void SetTargetWithAnimation(Transform nextTarget, float flyTime)
    {
        isLocked = true;
        target = nextTarget;
        
        // Moves to the new target's position at call time, then resumes following it once the
        // sequence finishes.
        observer = DOTween.Sequence()
                          .Append(transform.DOMove(target.position + offset, flyTime))
                          .AppendCallback(() =>
                          {
                              isLocked = false;
                          });
    }

    public void Compete()
    {
        observer.Kill();
        isLocked = false;
    }

    public void SetPosition(Vector3 pos)
    {
        transform.position = pos;
    }
}
