// Stand-in for QFramework's core kit: singletons, bindable property, type/string event systems,
// unregister helpers and the small GameObject/object extensions the project calls.
using System;
using System.Collections.Generic;
using UnityEngine;
using Object = UnityEngine.Object;

namespace QFramework
{
    /// <summary>Plain singleton made through T's non-public parameterless constructor.</summary>
    public abstract class Singleton<T> where T : Singleton<T>
    {
        static T sInstance;
        static Singleton() { Engine.Resetting += () => sInstance = null; }

        public static T Instance
        {
            get
            {
                if (sInstance == null)
                {
                    // A public parameterless constructor is accepted here too. QFramework's
                    // creator looks only for a non-public one and throws without it.
                    sInstance = (T)Activator.CreateInstance(typeof(T), true);
                    sInstance.OnSingletonInit();
                }
                return sInstance;
            }
        }

        public virtual void OnSingletonInit() { }
    }

    /// <summary>Component singleton: an active T found in the scene, else one on a new GameObject named after T.</summary>
    public abstract class MonoSingleton<T> : MonoBehaviour where T : MonoSingleton<T>
    {
        static T sInstance;
        static MonoSingleton() { Engine.Resetting += () => sInstance = null; }

        public static T Instance
        {
            get
            {
                if (sInstance == null)
                {
                    sInstance = Object.FindObjectOfType<T>();
                    if (sInstance == null)
                    {
                        var go = new GameObject(typeof(T).Name);
                        Object.DontDestroyOnLoad(go);
                        sInstance = go.AddComponent<T>();
                    }
                    sInstance.OnSingletonInit();
                }
                return sInstance;
            }
        }

        public virtual void OnSingletonInit() { }

        protected virtual void OnDestroy()
        {
            if (ReferenceEquals(sInstance, this)) sInstance = null;
        }
    }

    public interface IUnRegister { void UnRegister(); }

    sealed class CustomUnRegister : IUnRegister
    {
        Action mAction;
        public CustomUnRegister(Action action) { mAction = action; }
        public void UnRegister() { var a = mAction; mAction = null; a?.Invoke(); }
    }

    /// <summary>Value holder that notifies listeners when the value changes.</summary>
    public class BindableProperty<T>
    {
        T mValue;
        Action<T> mOnChanged;
        public BindableProperty(T defaultValue = default) { mValue = defaultValue; }

        public T Value
        {
            get => mValue;
            set
            {
                if (EqualityComparer<T>.Default.Equals(mValue, value)) return;
                mValue = value;
                mOnChanged?.Invoke(value);
            }
        }

        public IUnRegister Register(Action<T> onValueChanged)
        {
            mOnChanged += onValueChanged;
            return new CustomUnRegister(() => mOnChanged -= onValueChanged);
        }

        public IUnRegister RegisterWithInitValue(Action<T> onValueChanged)
        {
            onValueChanged(mValue);
            return Register(onValueChanged);
        }
    }

    /// <summary>Listeners per key; sending invokes the multicast delegate, i.e. a snapshot.</summary>
    sealed class EventTable<TKey> : Dictionary<TKey, Delegate>
    {
        public IUnRegister Add(TKey key, Delegate d)
        {
            TryGetValue(key, out var old);
            this[key] = Delegate.Combine(old, d);
            return new CustomUnRegister(() => Drop(key, d));
        }

        public void Drop(TKey key, Delegate d)
        {
            if (TryGetValue(key, out var old)) this[key] = Delegate.Remove(old, d);
        }

        public Delegate Get(TKey key) => TryGetValue(key, out var d) ? d : null;
    }

    public class TypeEventSystem
    {
        public static readonly TypeEventSystem Global = new TypeEventSystem();
        static TypeEventSystem() { Engine.Resetting += () => Global.mEvents.Clear(); }

        readonly EventTable<Type> mEvents = new EventTable<Type>();

        public IUnRegister Register<T>(Action<T> onEvent) => mEvents.Add(typeof(T), onEvent);
        public void UnRegister<T>(Action<T> onEvent) => mEvents.Drop(typeof(T), onEvent);
        public void Send<T>() where T : new() => Send(new T());
        public void Send<T>(T e) => (mEvents.Get(typeof(T)) as Action<T>)?.Invoke(e);
    }

    /// <summary>Events by name; listeners without and with a payload of type T are kept apart.</summary>
    public class StringEventSystem
    {
        public static readonly StringEventSystem Global = new StringEventSystem();
        static StringEventSystem() { Engine.Resetting += () => Global.mEvents.Clear(); }

        readonly EventTable<(string, Type)> mEvents = new EventTable<(string, Type)>();

        public IUnRegister Register(string key, Action onEvent) => mEvents.Add((key, typeof(Action)), onEvent);
        public IUnRegister Register<T>(string key, Action<T> onEvent) => mEvents.Add((key, typeof(Action<T>)), onEvent);
        public void UnRegister<T>(string key, Action<T> onEvent) => mEvents.Drop((key, typeof(Action<T>)), onEvent);
        public void Send(string key) => (mEvents.Get((key, typeof(Action))) as Action)?.Invoke();
        public void Send<T>(string key, T e) => (mEvents.Get((key, typeof(Action<T>))) as Action<T>)?.Invoke(e);
    }

    /// <summary>Hidden component that runs unregistrations when its object is disabled or destroyed.</summary>
    sealed class UnRegisterTrigger : MonoBehaviour
    {
        [NonSerialized] internal Action Disabled, Destroyed;
        void OnDisable() { var a = Disabled; Disabled = null; a?.Invoke(); }
        void OnDestroy() { var a = Destroyed; Destroyed = null; a?.Invoke(); }
    }

    public static class QFrameworkExtensions
    {
        public static IUnRegister UnRegisterWhenGameObjectDestroyed(this IUnRegister self, GameObject gameObject)
        {
            gameObject.GetOrAddComponent<UnRegisterTrigger>().Destroyed += self.UnRegister;
            return self;
        }

        public static IUnRegister UnRegisterWhenGameObjectDestroyed(this IUnRegister self, Component component) =>
            self.UnRegisterWhenGameObjectDestroyed(component.gameObject);

        public static IUnRegister UnRegisterWhenDisabled(this IUnRegister self, GameObject gameObject)
        {
            gameObject.GetOrAddComponent<UnRegisterTrigger>().Disabled += self.UnRegister;
            return self;
        }

        public static T GetOrAddComponent<T>(this GameObject self) where T : Component
        {
            var c = self.GetComponent<T>();
            return c != null ? c : self.AddComponent<T>();
        }

        public static Vector3 Position(this GameObject self) => self.transform.position;

        public static T As<T>(this object self) where T : class => self as T;
    }
}
