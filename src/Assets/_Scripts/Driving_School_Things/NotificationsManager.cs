/*
 * Shows one text notification at a time on a UI Text, clears it after its duration and then calls
 * the callback given with it. It starts disabled, so nothing shows until SetEnabledState(true) is
 * called. SetAntiSpam drops repeats of the same text within an interval. Update counts the
 * duration down, and Hide is the single path that clears the text and fires the callback.
 */
using System;
using UnityEngine;
using UnityEngine.UI;

namespace WelbeVel.Notifications {
    public class NotificationsManager : MonoBehaviour {
        public static NotificationsManager Instance { get; private set; }

        public Text NotificationText;

        private bool isEnabled;
        private bool antiSpam;
        private float antiSpamInterval;
        private string lastText;
        private float lastShownTime;
        private float timeLeft;
        private Action onHidden;

        private void Awake() {
            // The latest manager to wake becomes Instance, and it starts with an empty, hidden
            // text.
            Instance = this;
            Display(string.Empty);
        }

        private void OnDestroy() {
            if (Instance == this) {
                Instance = null;
            }
        }

        public void SetEnabledState(bool state) {
            isEnabled = state;
            if (!state) {
                Hide();
            }
        }

        public void SetAntiSpam(bool state, float interval) {
            antiSpam = state;
            antiSpamInterval = interval;
        }

        public void ShowNotification(string text, float duration, Action onHidden) {
            if (!isEnabled) {
                return;
            }

            // With an interval of 2, a text shown at 10 s is dropped at 11 s but shown again at
            // 12.5 s.
            if (antiSpam && text == lastText && Time.time - lastShownTime < antiSpamInterval) {
                return;
            }

            lastText = text;
            lastShownTime = Time.time;
            timeLeft = duration;
            // A new notification replaces any pending callback before that callback has run.
            this.onHidden = onHidden;

            Debug.Log("Notification: " + text);
            Display(text);
        }

        private void Update() {
            // With a duration of 0 or less, the text stays up until notifications are disabled.
            if (timeLeft <= 0) {
                return;
            }

            timeLeft -= Time.deltaTime;
            if (timeLeft <= 0) {
                Hide();
            }
        }

        private void Hide() {
            timeLeft = 0;
            Display(string.Empty);

            Action callback = onHidden;
            // The callback is cleared before it runs, so a callback that shows a new notification
            // keeps that notification's own callback.
            onHidden = null;
            if (callback != null) {
                callback();
            }
        }

        private void Display(string text) {
            if (NotificationText == null) {
                return;
            }

            NotificationText.text = text;
            // The text's object is hidden while empty unless it is this manager's own object,
            // which must stay active for Update to count down.
            if (NotificationText.gameObject != gameObject) {
                NotificationText.gameObject.SetActive(text != string.Empty);
            }
        }
    }
}
