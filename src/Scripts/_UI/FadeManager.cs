/*
 * Cross-fades UI canvas groups with coroutines. DoFade sets inTransition and starts Fade, which
 * fades the "from" group out and then the "to" group in, runs the stored callback and clears the
 * flag. Other scripts read inTransition to ignore input while a fade runs.
 */
using UnityEngine;
using System.Collections;
using System;

public class FadeManager : MonoBehaviour {

    public class FadeParameters {

        public CanvasGroup from;
        public CanvasGroup to;

        public FadeParameters(CanvasGroup _from, CanvasGroup _to) {
            from = _from;
            to = _to;
        }

    }

    public static FadeManager instance;
    public bool inTransition;

    public Action callBack;

    void Awake() {
        if (instance != null) {
            return;
        }

        instance = this;
    }
	
    public void Init() {
	    if (instance != null) {
            return;
        }
        instance = this;
    }

    /// <summary>
    /// callBack is assigned after StartCoroutine, but Fade yields before it reads callBack, so the
    /// new value is in place. Only one callback is kept, so an overlapping DoFade replaces the
    /// pending one.
    /// </summary>
    public void DoFade(CanvasGroup from, CanvasGroup to, Action cb = null) {
        inTransition = true;


        StartCoroutine("Fade", new FadeParameters(from, to));
        callBack = cb;
    }

    IEnumerator Fade(FadeParameters parameters) {
        CanvasGroup from = parameters.from;
        CanvasGroup to = parameters.to;

        // With both groups null, neither branch runs and inTransition stays true.
        if (from != null) {
            yield return StartCoroutine(FadeOut(from));
            if (to != null) {
                yield return StartCoroutine(FadeIn(to));
            }
            
            if (callBack != null) {
                callBack();
            }
            inTransition = false;
        } else if (to != null) {
            yield return StartCoroutine(FadeIn(to));

            if (callBack != null) {
                callBack();
            }
            inTransition = false;

        }


        yield return null;
    }

    IEnumerator FadeOut(CanvasGroup target) {
        target.gameObject.SetActive(true);
        target.alpha = 1;
        float speed = 0.1f;
        // Alpha drops by 0.1 per frame, so a fade takes about ten frames; the group is then
        // disabled and its alpha reset to 1 for later reuse.
        while (target.alpha >= 0.01f) {
            target.alpha -= speed;
            yield return new WaitForEndOfFrame();
        }
        target.gameObject.SetActive(false);
        target.alpha = 1;

        yield return new WaitForEndOfFrame();
    }

    IEnumerator FadeIn(CanvasGroup target) {
        target.alpha = 0;
        target.gameObject.SetActive(true);
        float speed = 0.1f;
        while (target.alpha <= 0.99f) {
            target.alpha += speed;
            yield return new WaitForEndOfFrame();
        }
        target.alpha = 1;

        yield return new WaitForEndOfFrame();
    }
}
