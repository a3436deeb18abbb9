/*
 * Fills the image from empty to full and back, one second each way, for as long as the object is
 * enabled, and kills that looping tween on disable.
 */
using UnityEngine;
using UnityEngine.UI;
using DG.Tweening;

public class LoadingAnimation : MonoBehaviour
{

    public Image image;
    Tween tween;

    void OnEnable()
    {
        image.fillAmount = 0;
        tween = image.DOFillAmount(1, 1).SetRelative().SetLoops(-1, DG.Tweening.LoopType.Yoyo).OnStepComplete(SwitchOrder);
    }

    void SwitchOrder()
    {
    }

    void OnDisable()
    {
        tween.Kill();
    }
}
