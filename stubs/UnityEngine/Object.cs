// Stand-in for the Unity engine's objects, components and hierarchy: only the members that the game, its example and its tests call.
using System;
using System.Collections;
using System.Collections.Generic;
using System.Reflection;

namespace UnityEngine
{
    public class Object
    {
        internal bool isDestroyed;
        string objName;

        public virtual string name
        {
            get { return objName; }
            set { objName = value; }
        }

        public static Object FindObjectOfType(Type type)
        {
            return Host.FindObjectOfType(type);
        }

        public static void Destroy(Object obj)
        {
            Host.Destroy(obj);
        }

        public static bool operator ==(Object a, Object b)
        {
            bool isNullA = ReferenceEquals(a, null) || a.isDestroyed;
            bool isNullB = ReferenceEquals(b, null) || b.isDestroyed;
            if (isNullA || isNullB)
                return isNullA && isNullB;
            return ReferenceEquals(a, b);
        }

        public static bool operator !=(Object a, Object b)
        {
            return !(a == b);
        }

        public override bool Equals(object other)
        {
            return ReferenceEquals(this, other);
        }

        public override int GetHashCode()
        {
            return base.GetHashCode();
        }
    }

    public sealed class GameObject : Object
    {
        internal bool isActiveSelf = true;
        internal readonly List<Component> components = new List<Component>();
        readonly Transform trn;

        public GameObject(string name)
        {
            this.name = name;
            trn = new Transform();
            trn.gameObject = this;
            components.Add(trn);
            Host.objects.Add(this);
        }

        public Transform transform
        {
            get { return trn; }
        }

        public GameObject gameObject
        {
            get { return this; }
        }

        public string tag { get; set; } = "Untagged";

        public bool activeSelf
        {
            get { return isActiveSelf; }
        }

        public bool activeInHierarchy
        {
            get { return isActiveSelf && (trn.parent == null || trn.parent.gameObject.activeInHierarchy); }
        }

        public void SetActive(bool value)
        {
            if (isActiveSelf == value || isDestroyed)
                return;
            bool wasActive = activeInHierarchy;
            isActiveSelf = value;
            if (!wasActive && activeInHierarchy)
                Host.Activate(this);
            else if (wasActive && !activeInHierarchy)
                Host.Deactivate(this);
        }

        public T AddComponent<T>() where T : Component
        {
            return (T)AddComponent(typeof(T));
        }

        public Component AddComponent(Type type)
        {
            Component component = (Component)Activator.CreateInstance(type, true);
            component.gameObject = this;
            Host.FillSerializedFields(component);
            components.Add(component);
            MonoBehaviour behaviour = component as MonoBehaviour;
            if (behaviour != null)
            {
                Host.behaviours.Add(behaviour);
                if (activeInHierarchy)
                    Host.Wake(behaviour);
            }
            return component;
        }

        public bool TryGetComponent<T>(out T component) where T : Component
        {
            for (int i = 0; i < components.Count; i++)
            {
                if (components[i] is T)
                {
                    component = (T)components[i];
                    return true;
                }
            }
            component = null;
            return false;
        }

        public T GetComponent<T>() where T : Component
        {
            T component;
            if (TryGetComponent(out component))
                return component;
            // A missing component is added and returned here, whereas Unity's GetComponent returns
            // null.
            return AddComponent<T>();
        }

        public void SendMessage(string methodName)
        {
            SendMessage(methodName, null);
        }

        /// <summary>
        /// A message that no component handles is silently ignored here, whereas Unity by default
        /// logs an error when no receiver has the method.
        /// </summary>
        public void SendMessage(string methodName, object value)
        {
            foreach (Component component in components.ToArray())
            {
                MethodInfo method = Host.FindMethod(component.GetType(), methodName);
                if (method != null)
                    Host.Call(component, method, value);
            }
        }
    }

    public class Component : Object
    {
        public GameObject gameObject { get; internal set; }

        public Transform transform
        {
            get { return gameObject.transform; }
        }

        public override string name
        {
            get { return gameObject.name; }
            set { gameObject.name = value; }
        }

        public string tag
        {
            get { return gameObject.tag; }
            set { gameObject.tag = value; }
        }

        public T GetComponent<T>() where T : Component
        {
            return gameObject.GetComponent<T>();
        }
    }

    public class Transform : Component
    {
        Transform parentTrn;
        readonly List<Transform> children = new List<Transform>();

        public Vector3 localPosition { get; set; }
        public Vector3 localEulerAngles { get; set; }
        public Vector3 localScale { get; set; } = Vector3.one;

        public Vector3 position
        {
            // World position here is just the sum of local positions up the parent chain, ignoring
            // the parents' rotation and scale, which Unity's Transform applies.
            get { return parentTrn == null ? localPosition : parentTrn.position + localPosition; }
            set { localPosition = parentTrn == null ? value : value - parentTrn.position; }
        }

        public Transform parent
        {
            get { return parentTrn; }
        }

        public int childCount
        {
            get { return children.Count; }
        }

        /// <summary>
        /// localPosition is kept when reparenting, so the world position moves with the new parent,
        /// whereas Unity's SetParent keeps the world position by default.
        /// </summary>
        public void SetParent(Transform newParent)
        {
            bool wasActive = gameObject.activeInHierarchy;
            if (parentTrn != null)
                parentTrn.children.Remove(this);
            parentTrn = newParent;
            if (newParent != null)
                newParent.children.Add(this);
            if (!wasActive && gameObject.activeInHierarchy)
                Host.Activate(gameObject);
            else if (wasActive && !gameObject.activeInHierarchy)
                Host.Deactivate(gameObject);
        }

        public Transform GetChild(int index)
        {
            // Asking for a child index that does not exist creates empty children up to that index
            // in this stub, whereas Unity throws for an out-of-range index.
            while (children.Count <= index)
                new GameObject(children.Count.ToString()).transform.SetParent(this);
            return children[index];
        }

        public int GetSiblingIndex()
        {
            return parentTrn == null ? 0 : parentTrn.children.IndexOf(this);
        }

        public Vector3 InverseTransformDirection(Vector3 direction)
        {
            // Returns the direction unchanged, whereas Unity rotates it into the transform's local
            // space.
            return direction;
        }
    }

    public class Behaviour : Component
    {
        bool isEnabled = true;

        public bool enabled
        {
            get { return isEnabled; }
            set
            {
                if (isEnabled == value)
                    return;
                isEnabled = value;
                MonoBehaviour behaviour = this as MonoBehaviour;
                if (behaviour != null && behaviour.isAwake && gameObject.activeInHierarchy)
                {
                    if (value)
                        Host.Enable(behaviour);
                    else
                        Host.Disable(behaviour);
                }
            }
        }
    }

    public class MonoBehaviour : Behaviour
    {
        internal bool isAwake;
        internal bool isStarted;
        internal bool isOnEnableCalled;

        public Coroutine StartCoroutine(IEnumerator routine)
        {
            return Host.StartCoroutine(this, routine, null);
        }

        public Coroutine StartCoroutine(string methodName)
        {
            return StartCoroutine(methodName, null);
        }

        public Coroutine StartCoroutine(string methodName, object value)
        {
            MethodInfo method = Host.FindMethod(GetType(), methodName);
            IEnumerator routine = (IEnumerator)method.Invoke(this, method.GetParameters().Length == 0 ? null : new object[] { value });
            return Host.StartCoroutine(this, routine, methodName);
        }

        public void StopCoroutine(string methodName)
        {
            Host.StopCoroutines(this, methodName);
        }

        public void StopAllCoroutines()
        {
            Host.StopCoroutines(this, null);
        }
    }

    public class YieldInstruction
    {
    }

    public sealed class Coroutine : YieldInstruction
    {
        internal MonoBehaviour owner;
        internal string methodName;
        internal IEnumerator routine;
        internal bool isDone;
        internal bool isStopped;
        internal double timeWake;
        internal int frameWake;
        internal Coroutine waitFor;
    }

    public sealed class WaitForSeconds : YieldInstruction
    {
        internal readonly float seconds;

        public WaitForSeconds(float seconds)
        {
            this.seconds = seconds;
        }
    }

    public sealed class WaitForEndOfFrame : YieldInstruction
    {
    }

    public sealed class WaitForFixedUpdate : YieldInstruction
    {
    }

    [AttributeUsage(AttributeTargets.Field)]
    public sealed class SerializeField : Attribute
    {
    }

    [AttributeUsage(AttributeTargets.Field, AllowMultiple = true)]
    public sealed class HeaderAttribute : Attribute
    {
        public readonly string header;

        public HeaderAttribute(string header)
        {
            this.header = header;
        }
    }
}
