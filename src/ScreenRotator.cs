/*
 * The orientation is worked out from the screen's width against its height, and a square screen
 * counts as landscape. Awake records the starting shape, so no event fires at startup. Update
 * fires OnOrientationSettled on the first frame the shape differs.
 */
using System;
using UnityEngine;

/// Watches the screen's shape and tells listeners when its orientation has changed and settled.
public class ScreenRotator : MonoBehaviour
{
    public enum Orientation
    {
        Portrait,
        Landscape
    }

    public class Signal
    {
        /// <summary>
        /// Outside code can only subscribe or unsubscribe; Fire is internal.
        /// </summary>
        private event Action<Orientation> mListeners;

        public void Listen(Action<Orientation> listener) { mListeners += listener; }
        public void Ignore(Action<Orientation> listener) { mListeners -= listener; }

        internal void Fire(Orientation orientation)
        {
            // With no subscribers the event is null, so this check stops a null call.
            if (mListeners != null) mListeners(orientation);
        }
    }

    public static readonly Signal OnOrientationSettled = new Signal();

    private Orientation mOrientation;

    private static Orientation Current()
    {
        return Screen.width >= Screen.height ? Orientation.Landscape : Orientation.Portrait;
    }

    private void Awake()
    {
        mOrientation = Current();
    }

    private void Update()
    {
        Orientation now = Current();
        if (now != mOrientation)
        {
            mOrientation = now;
            OnOrientationSettled.Fire(now);
        }
    }
}
