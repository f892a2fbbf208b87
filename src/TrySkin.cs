/*
 * Spins a wheel to decide how a skin trial is granted, using chained DOTween tweens. After a 1 s
 * delay the wheel makes one accelerating full turn, then five linear turns, then a decelerating
 * turn to a target angle. If a rewarded video is ready when the loops end, the wheel lands on a
 * random ad angle and an ad follows. Otherwise it lands on the free angle and the trial starts.
 */
using UnityEngine;
using System.Collections.Generic;
using DG.Tweening;
using DalraVo.TransportLayer;

public class TrySkin : MonoBehaviour
{
    public Transform wheel;
    Vector3 tempRotation;

    Tweener spinTween;
    Tweener stopTween;

    /// <summary>
    /// These are degrees added on top of where the loops end, because the tweens use LocalAxisAdd.
    /// adRotationList needs at least one entry whenever an ad is available.
    /// </summary>
    public float freeRotation = 0;
    public List<float> adRotationList;

    public bool isFreeTry;

    Color zeroAlphaColor;

    float wheelTargetRot;

    float spinFirstTime = 0.8f;
    float spinLoopTime = 0.25f;
    float spinStopTime;

    void Awake ()
    {
        tempRotation = Vector3.zero;
        zeroAlphaColor = new Color(1.0f, 1.0f, 1.0f, 0.0f);
    }

    /// <summary>
    /// Every enable resets the wheel to 0 degrees and starts a new spin.
    /// </summary>
    void OnEnable ()
    {
        tempRotation.z = 0f;
        wheel.localEulerAngles = tempRotation;
        SpinWheel();
    }

    /// <summary>
    /// Kills whichever tween is running, so that disabling the object mid-spin stops the later
    /// callbacks in the chain from firing.
    /// </summary>
    void OnDisable ()
    {
        if (spinTween != null)
            spinTween.Kill();

        if (stopTween != null)
            stopTween.Kill();
    }

    float ChooseTargetRotation(bool isFree)
    {
        if(isFree)
        {
            wheelTargetRot = freeRotation;
        }
        else
        {
            // The integer Random.Range excludes its upper bound, so every index from 0 to Count -
            // 1 is possible.
            wheelTargetRot = adRotationList[UnityEngine.Random.Range(0, adRotationList.Count)];
        }

        // The stop turn uses the same seconds per degree as the 0.8 s opening turn. For example,
        // 180 degrees gives 0.8 / 360 * 180 = 0.4 s.
        spinStopTime = spinFirstTime / 360 * wheelTargetRot;

        return wheelTargetRot;

    }

    public void SpinWheel()
    {
        GameManager.Instance.isInTryMode = true;

        // spinTween is reassigned to the loop tween so that OnDisable kills the tween that is
        // currently running. The time before the stop turn begins is 1 + 0.8 + 5 * 0.25 = 3.05 s.
        spinTween = wheel.DOLocalRotate(new Vector3(0, 0, 360), spinFirstTime, RotateMode.LocalAxisAdd).SetEase(Ease.InCubic).SetDelay(1).OnComplete(() =>
        {
            spinTween = wheel.DOLocalRotate(new Vector3(0, 0, 360), spinLoopTime, RotateMode.LocalAxisAdd).SetEase(Ease.Linear).SetLoops(5).OnComplete(() =>
            {
                // Ad availability is checked only at this point, against the first configured
                // rewarded unit.
                if(TransportLayer.AdManager.HasRewardedVideo(TransportLayer.MoPubAdManagerConfig.RewardedAdUnits[0].id))
                {
                    isFreeTry = false;
                }
                else
                {
                    isFreeTry = true;
                }

                // C# evaluates arguments left to right, so ChooseTargetRotation sets spinStopTime
                // before that field is read as the duration.
                stopTween = wheel.DOLocalRotate(new Vector3(0, 0, ChooseTargetRotation(isFreeTry)), spinStopTime, RotateMode.LocalAxisAdd).SetEase(Ease.OutCubic).OnComplete(() =>
                {
                    if(isFreeTry)
                    {
                        AnalyticUtility.SendEvent("GD_TrySkin_Free_Used", new AnalyticPlatform[1]);

                        // The trial game starts 1 s after the wheel stops.
                        DOVirtual.DelayedCall(1f, UIManager.Instance.skinsPanel.TrySkinGameStarter);
                    }
                    else
                    {
                        // Invoke looks the method up by its name string, so renaming ShowAd would
                        // stop the call without a compile error.
                        Invoke("ShowAd", 1f);
                    }
                });
            });
        });
    }

    void ShowAd()
    {
        GameManager.Instance.ShowIncentivizedAd("trySkin");
    }
}
