// Stand-in for QFramework's ActionKit and AudioKit: actions run as coroutines (on a behaviour or
// on a hidden global runner) and a single voice channel that ends after the clip's length.
using System;
using System.Collections;
using UnityEngine;
using Object = UnityEngine.Object;

namespace QFramework
{
    public interface IAction
    {
        void Start(MonoBehaviour behaviour);
        void StartGlobal();
        void Deinit();
    }

    /// <summary>An action wrapping an enumerator; Deinit stops it and drops what is left.</summary>
    sealed class CoroutineAction : IAction
    {
        readonly IEnumerator mRoutine;
        MonoBehaviour mRunner;
        Coroutine mCoroutine;
        bool mDeinited;

        public CoroutineAction(IEnumerator routine) { mRoutine = routine; }

        public void Start(MonoBehaviour behaviour)
        {
            if (mDeinited) return;
            mRunner = behaviour;
            mCoroutine = behaviour.StartCoroutine(Run());
        }

        public void StartGlobal() => Start(ActionRunner.Get());

        public void Deinit()
        {
            mDeinited = true;
            if (mCoroutine != null && mRunner != null) mRunner.StopCoroutine(mCoroutine);
            mCoroutine = null;
            mRunner = null;
        }

        IEnumerator Run()
        {
            while (!mDeinited && mRoutine.MoveNext()) yield return mRoutine.Current;
        }
    }

    /// <summary>Hidden runner for global actions, kept across scene loads.</summary>
    sealed class ActionRunner : MonoBehaviour
    {
        static ActionRunner sInstance;
        static ActionRunner() { Engine.Resetting += () => sInstance = null; }

        internal static ActionRunner Get()
        {
            if (sInstance == null)
            {
                var go = new GameObject("ActionKit");
                Object.DontDestroyOnLoad(go);
                sInstance = go.AddComponent<ActionRunner>();
            }
            return sInstance;
        }
    }

    public static class ActionKit
    {
        /// <summary>Calls onDelayFinish once <paramref name="seconds"/> of scaled time have passed.</summary>
        public static IAction Delay(float seconds, Action onDelayFinish) =>
            new CoroutineAction(Wait(seconds, false, onDelayFinish));

        public static IAction DelayFrame(int frameCount, Action onDelayFinish) =>
            new CoroutineAction(Frames(frameCount, onDelayFinish));

        internal static IEnumerator Wait(float seconds, bool unscaled, Action then)
        {
            for (float t = 0; t < seconds; t += unscaled ? Time.unscaledDeltaTime : Time.deltaTime)
                yield return null;
            then?.Invoke();
        }

        static IEnumerator Frames(int frames, Action then)
        {
            for (int i = 0; i < frames; i++) yield return null;
            then?.Invoke();
        }

        public static IAction ToAction(this IEnumerator routine) => new CoroutineAction(routine);
    }

    /// <summary>One voice at a time; it ends after clip.length seconds of real time.</summary>
    public static class AudioKit
    {
        static IAction sVoice;
        static AudioKit() { Engine.Resetting += () => { sVoice = null; VoiceClip = null; }; }

        /// <summary>The voice clip playing now, or null.</summary>
        public static AudioClip VoiceClip { get; private set; }

        public static void PlayVoice(AudioClip clip, bool loop = false, Action onBeganCallback = null,
            Action onEndCallback = null, float volume = 1f)
        {
            StopVoice();
            if (clip == null) return;
            VoiceClip = clip;
            onBeganCallback?.Invoke();
            if (loop) return;
            sVoice = new CoroutineAction(ActionKit.Wait(clip.length, true, () =>
            {
                VoiceClip = null;
                sVoice = null;
                onEndCallback?.Invoke();
            }));
            sVoice.StartGlobal();
        }

        /// <summary>Stops the voice without calling its end callback.</summary>
        public static void StopVoice()
        {
            sVoice?.Deinit();
            sVoice = null;
            VoiceClip = null;
        }
    }
}
