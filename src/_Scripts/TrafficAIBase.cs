using UnityEngine;

namespace WelbeVel.Traffic.Lights.Impl
{
    // A traffic user that answers a traffic light: green moves, orange slows down, red stops.
    public abstract class TrafficAIBase : MonoBehaviour
    {
        public enum LightState { Green, Orange, Red }

        public bool IsEnabled = true;
        public LightState CurrentLight { get; private set; }

        public void OnLightChanged(LightState state)
        {
            CurrentLight = state;
            if (state == LightState.Green)
                Move();
            else if (state == LightState.Orange)
                SlowDown();
            else
                Stop();
        }

        // Green re-arms an AI that is active again (a disabled one switched itself off)
        protected virtual void Move()
        {
            IsEnabled = isActiveAndEnabled;
        }

        protected abstract void SlowDown();

        protected abstract void Stop();
    }
}
