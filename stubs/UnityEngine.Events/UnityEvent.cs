// Stand-in for UnityEngine.Events (UnityEvent, UnityEvent<T0>, UnityAction): runtime listeners in order (not copied by Instantiate, as in Unity)
namespace UnityEngine.Events
{
    public delegate void UnityAction();
    public delegate void UnityAction<T0>(T0 arg0);

    [System.Serializable]
    public class UnityEvent
    {
        /// <summary>
        /// Runtime listeners only: unlike Unity, no persistent listeners set in the inspector are
        /// kept or invoked.
        /// </summary>
        [System.NonSerialized] UnityAction calls;
        public void AddListener(UnityAction call) { calls += call; }
        public void RemoveListener(UnityAction call) { calls -= call; }
        public void RemoveAllListeners() { calls = null; }
        public void Invoke() { if (calls != null) calls(); }
    }

    [System.Serializable]
    public abstract class UnityEvent<T0>
    {
        [System.NonSerialized] UnityAction<T0> calls;
        public void AddListener(UnityAction<T0> call) { calls += call; }
        public void RemoveListener(UnityAction<T0> call) { calls -= call; }
        public void RemoveAllListeners() { calls = null; }
        public void Invoke(T0 arg0) { if (calls != null) calls(arg0); }
    }
}
