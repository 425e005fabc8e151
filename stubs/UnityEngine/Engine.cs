// Engine stand-in: the player loop. Lifecycle messages (Awake, OnEnable, Start, FixedUpdate, Update, LateUpdate,
// OnDisable, OnDestroy), coroutines, Invoke, Destroy at the end of the frame, Instantiate and scene loading, all with
// Unity's order. Frames are driven by UnityEngine.StandIn.Player.
using System;
using System.Collections;
using System.Collections.Generic;
using System.Linq;
using System.Reflection;

namespace UnityEngine
{
    internal sealed class Invocation
    {
        public MonoBehaviour target;
        public string methodName;
        public float time;
    }

    internal static class Engine
    {
        internal static readonly List<GameObject> objects = new List<GameObject>();
        internal static int sceneStamp;
        static readonly List<Coroutine> coroutines = new List<Coroutine>();
        static readonly List<Invocation> invokes = new List<Invocation>();
        static readonly List<KeyValuePair<Object, float>> destroys = new List<KeyValuePair<Object, float>>();
        static readonly Dictionary<(Type, string), MethodInfo> methods = new Dictionary<(Type, string), MethodInfo>();
        internal static bool inFrame;

        // ---- messages ----

        /// <summary>The method of that name on the most derived type that declares one, private ones included.</summary>
        internal static MethodInfo find(Type type, string name)
        {
            var key = (type, name);
            if (methods.TryGetValue(key, out MethodInfo found)) return found;
            for (Type t = type; t != null && t != typeof(MonoBehaviour); t = t.BaseType)
            {
                found = t.GetMethods(BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic | BindingFlags.DeclaredOnly)
                    .Where(m => m.Name == name && m.GetParameters().Length <= 1)
                    .OrderBy(m => m.GetParameters().Length).FirstOrDefault();
                if (found != null) break;
            }
            methods[key] = found;
            return found;
        }

        internal static bool call(MonoBehaviour mb, string name, object arg = null, bool withArg = false)
        {
            MethodInfo m = find(mb.GetType(), name);
            if (m == null) return false;
            ParameterInfo[] ps = m.GetParameters();
            try
            {
                m.Invoke(mb, ps.Length == 0 ? null : new[] { arg });
            }
            catch (TargetInvocationException e)
            {
                // As in Unity, a message that throws is logged and the frame goes on.
                Debug.LogException(e.InnerException);
            }
            return true;
        }

        // ---- components and activation ----

        internal static Component attach(GameObject go, Type type)
        {
            if (type == typeof(RectTransform) || type == typeof(Transform))
            {
                if (go.transform != null && type == typeof(Transform)) return go.transform;
                if (go.transform is RectTransform) return go.transform;
            }
            Component c = (Component)Activator.CreateInstance(type, true);
            c.owner = go;
            initSerialized(c, 0);
            if (type == typeof(RectTransform) && go.transform != null)
            {
                Transform old = go.transform;
                RectTransform rt = (RectTransform)c;
                rt.localPosition = old.localPosition;
                rt.localRotation = old.localRotation;
                rt.localScale = old.localScale;
                Transform parent = old.parent;
                foreach (Transform child in old.children.ToArray()) { old.children.Remove(child); rt.children.Add(child); child.parentField = rt; }
                if (parent != null) { int i = parent.children.IndexOf(old); parent.children[i] = rt; rt.parentField = parent; }
                go.components[go.components.IndexOf(old)] = rt;
                go.transformField = rt;
                return rt;
            }
            go.components.Add(c);
            foreach (RequireComponent req in type.GetCustomAttributes(typeof(RequireComponent), true))
            {
                foreach (Type t in new[] { req.m_Type0, req.m_Type1 })
                {
                    if (t != null && go.GetComponent(t) == null) attach(go, t);
                }
            }
            if (c is Behaviour b && go.activeInHierarchy) wake(b);
            return c;
        }

        static void wake(Behaviour b)
        {
            if (b.destroyed) return;
            MonoBehaviour mb = b as MonoBehaviour;
            if (!b.awoken)
            {
                b.awoken = true;
                if (mb != null) call(mb, "Awake");
            }
            if (b.enabled && !b.enabledCalled && !b.destroyed && b.owner.activeInHierarchy)
            {
                b.enabledCalled = true;
                if (mb != null) call(mb, "OnEnable");
            }
        }

        static void sleep(Behaviour b)
        {
            if (!b.enabledCalled) return;
            b.enabledCalled = false;
            if (b is MonoBehaviour mb) call(mb, "OnDisable");
            else if (b is Animator a) a.rewind();
        }

        internal static void refreshEnabled(Behaviour b)
        {
            if (b.owner == null || !b.owner.activeInHierarchy) return;
            if (b.enabled) wake(b); else sleep(b);
        }

        internal static void setActive(GameObject go, bool value)
        {
            if (go.activeSelfFlag == value) return;
            bool was = go.activeInHierarchy;
            go.activeSelfFlag = value;
            activeChanged(go, was);
        }

        internal static void activeChanged(GameObject go, bool was)
        {
            bool now = go.activeInHierarchy;
            if (was == now) return;
            foreach (Behaviour b in hierarchy(go).SelectMany(g => g.components.OfType<Behaviour>()).ToArray())
            {
                if (now && b.owner.activeInHierarchy) wake(b);
                else if (!now)
                {
                    sleep(b);
                    if (b is MonoBehaviour mb) stopCoroutines(mb, c => true);
                }
            }
        }

        internal static IEnumerable<GameObject> hierarchy(GameObject go)
        {
            yield return go;
            foreach (Transform child in go.transform.children.ToArray())
            {
                foreach (GameObject g in hierarchy(child.gameObject)) yield return g;
            }
        }

        // ---- destroy ----

        internal static void destroy(Object obj, float t)
        {
            if (ReferenceEquals(obj, null) || obj.destroyed) return;
            destroys.Add(new KeyValuePair<Object, float>(obj, Time.time + t));
            // Outside a frame, a zero delay destroys the object at once; Unity always waits until
            // after the current Update loop.
            if (!inFrame && t <= 0f) destroyNow(obj);
        }

        internal static void destroyNow(Object obj)
        {
            if (ReferenceEquals(obj, null) || obj.destroyed) return;
            if (obj is GameObject go)
            {
                foreach (GameObject g in hierarchy(go).Reverse().ToArray())
                {
                    foreach (Behaviour b in g.components.OfType<Behaviour>().ToArray()) sleep(b);
                }
                foreach (GameObject g in hierarchy(go).Reverse().ToArray())
                {
                    foreach (Component c in g.components.ToArray()) destroyComponent(c);
                    g.destroyed = true;
                    objects.Remove(g);
                }
                if (go.transform.parent != null) go.transform.parent.children.Remove(go.transform);
            }
            else if (obj is Component c)
            {
                // Here a Transform is removed like any other component, whereas Unity refuses to
                // destroy a Transform and logs an error.
                if (c is Behaviour b) sleep(b);
                destroyComponent(c);
                c.owner.components.Remove(c);
            }
            else
            {
                obj.destroyed = true;
            }
        }

        static void destroyComponent(Component c)
        {
            if (c is MonoBehaviour mb)
            {
                stopCoroutines(mb, x => true);
                cancelInvoke(mb, null);
                if (mb.awoken) call(mb, "OnDestroy");
            }
            c.destroyed = true;
        }

        // ---- instantiate ----

        internal static Object instantiate(Object original, Transform parent, Vector3? position, Quaternion? rotation)
        {
            if (original == null) throw new ArgumentException("The Object you want to instantiate is null.");
            GameObject source = original as GameObject ?? (original as Component)?.gameObject;
            if (source == null)
            {
                Object copy = (Object)Activator.CreateInstance(original.GetType(), true);
                copyFields(original, copy, new Dictionary<object, object>());
                copy.name = original.name + "(Clone)";
                return copy;
            }
            Dictionary<object, object> map = new Dictionary<object, object>(ReferenceEqualityComparer.Instance);
            GameObject clone = cloneTree(source, map);
            clone.name = source.name + "(Clone)";
            foreach (var pair in map.ToArray())
            {
                if (pair.Key is Component from && !(from is Transform)) copyFields(from, pair.Value, map);
            }
            if (parent != null) clone.transform.SetParent(parent, false);
            if (position.HasValue) clone.transform.position = position.Value;
            if (rotation.HasValue) clone.transform.rotation = rotation.Value;
            if (source.activeSelfFlag)
            {
                clone.activeSelfFlag = false;
                setActive(clone, true);
            }
            return original is GameObject ? clone : (Object)map[original];
        }

        static GameObject cloneTree(GameObject source, Dictionary<object, object> map)
        {
            GameObject clone = new GameObject(source.name);
            clone.activeSelfFlag = false;
            clone.tag = source.tag;
            clone.layer = source.layer;
            map[source] = clone;
            foreach (Component c in source.components)
            {
                Component copy;
                if (c is Transform t)
                {
                    copy = t is RectTransform ? attach(clone, typeof(RectTransform)) : clone.transform;
                    Transform ct = (Transform)copy;
                    ct.localPosition = t.localPosition;
                    ct.localRotation = t.localRotation;
                    ct.localScale = t.localScale;
                    if (t is RectTransform rt) ((RectTransform)ct).copyFrom(rt);
                }
                else
                {
                    copy = (Component)Activator.CreateInstance(c.GetType(), true);
                    copy.owner = clone;
                    clone.components.Add(copy);
                    if (c is Behaviour b) ((Behaviour)copy).enabledField = b.enabled;
                }
                map[c] = copy;
            }
            foreach (Transform child in source.transform.children)
            {
                GameObject cc = cloneTree(child.gameObject, map);
                cc.transform.parentField = clone.transform;
                clone.transform.children.Add(cc.transform);
                cc.activeSelfFlag = child.gameObject.activeSelfFlag;
            }
            return clone;
        }

        /// <summary>As Unity's serializer leaves a new component: no null string, array, list or serializable class in a serialized field.</summary>
        static void initSerialized(object target, int depth)
        {
            // Nesting stops after depth 6 here, short of Unity's serialization depth limit of ten
            // levels.
            if (depth > 6 || target.GetType().Assembly == typeof(Object).Assembly) return;
            for (Type t = target.GetType(); t != null && t.Assembly != typeof(Object).Assembly; t = t.BaseType)
            {
                foreach (FieldInfo f in t.GetFields(BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic | BindingFlags.DeclaredOnly))
                {
                    if (!serialized(f) || f.GetValue(target) != null) continue;
                    Type ft = f.FieldType;
                    object value = null;
                    if (ft == typeof(string)) value = "";
                    else if (ft.IsArray && ft.GetArrayRank() == 1) value = Array.CreateInstance(ft.GetElementType(), 0);
                    else if (ft.IsGenericType && ft.GetGenericTypeDefinition() == typeof(List<>)) value = Activator.CreateInstance(ft);
                    else if (ft.IsClass && !ft.IsAbstract && !typeof(Object).IsAssignableFrom(ft) && !typeof(Delegate).IsAssignableFrom(ft)
                        && ft.IsDefined(typeof(SerializableAttribute), false) && ft.GetConstructor(Type.EmptyTypes) != null)
                    {
                        value = Activator.CreateInstance(ft);
                        initSerialized(value, depth + 1);
                    }
                    if (value != null) f.SetValue(target, value);
                }
            }
        }

        static bool serialized(FieldInfo f)
        {
            if (f.IsStatic || f.IsInitOnly) return false;
            if (f.IsDefined(typeof(NonSerializedAttribute), false)) return false;
            return f.IsPublic || f.IsDefined(typeof(SerializeField), false);
        }

        static void copyFields(object from, object to, Dictionary<object, object> map)
        {
            for (Type t = from.GetType(); t != null && t != typeof(Behaviour) && t != typeof(Component) && t != typeof(Object) && t != typeof(object); t = t.BaseType)
            {
                bool engineType = t.Assembly == typeof(Object).Assembly;
                foreach (FieldInfo f in t.GetFields(BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic | BindingFlags.DeclaredOnly))
                {
                    if (engineType ? f.IsStatic || typeof(Events.UnityEventBase).IsAssignableFrom(f.FieldType) || typeof(Delegate).IsAssignableFrom(f.FieldType) : !serialized(f)) continue;
                    f.SetValue(to, cloneValue(f.GetValue(from), map));
                }
            }
        }

        static object cloneValue(object value, Dictionary<object, object> map)
        {
            if (value == null || value is string || value.GetType().IsPrimitive || value.GetType().IsEnum) return value;
            if (value is Object o) return map.TryGetValue(o, out object m) ? m : o;
            if (value is Array a)
            {
                Array copy = Array.CreateInstance(a.GetType().GetElementType(), a.Length);
                for (int i = 0; i < a.Length; i++) copy.SetValue(cloneValue(a.GetValue(i), map), i);
                return copy;
            }
            Type type = value.GetType();
            if (type.IsGenericType && type.GetGenericTypeDefinition() == typeof(List<>))
            {
                IList list = (IList)Activator.CreateInstance(type);
                foreach (object item in (IList)value) list.Add(cloneValue(item, map));
                return list;
            }
            if (type.IsValueType) return value;
            if (type.IsDefined(typeof(SerializableAttribute), false) && !(value is Delegate) && type.GetConstructor(Type.EmptyTypes) != null)
            {
                object copy = Activator.CreateInstance(type);
                foreach (FieldInfo f in type.GetFields(BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic))
                {
                    if (serialized(f)) f.SetValue(copy, cloneValue(f.GetValue(value), map));
                }
                return copy;
            }
            // A public field of a type Unity does not serialize, such as a Dictionary, gets the
            // original's own object here; Unity would leave the clone with the value its
            // constructor gave.
            return value;
        }

        // ---- coroutines and invoke ----

        internal static Coroutine startCoroutine(MonoBehaviour owner, IEnumerator routine)
        {
            Coroutine co = new Coroutine(owner, routine);
            if (routine == null) { co.done = true; return co; }
            coroutines.Add(co);
            step(co);
            return co;
        }

        internal static void stopCoroutines(MonoBehaviour owner, Func<Coroutine, bool> which)
        {
            foreach (Coroutine co in coroutines.ToArray())
            {
                if (co.owner == (object)owner && which(co)) { co.done = true; coroutines.Remove(co); }
            }
        }

        static bool waiting(Coroutine co)
        {
            object w = co.wait;
            switch (w)
            {
                case WaitForSeconds s: return Time.time < s.until;
                case Coroutine c: return !c.done;
                case CustomYieldInstruction y: return y.keepWaiting;
                case AsyncOperation op: return !op.isDone;
                default: return false;
            }
        }

        static void step(Coroutine co)
        {
            while (!co.done)
            {
                IEnumerator top = co.stack.Peek();
                bool more;
                try
                {
                    more = top.MoveNext();
                }
                catch (Exception e)
                {
                    co.done = true;
                    coroutines.Remove(co);
                    Debug.LogException(e);
                    return;
                }
                if (co.done) return;
                if (!more)
                {
                    co.stack.Pop();
                    if (co.stack.Count == 0) { co.done = true; coroutines.Remove(co); return; }
                    continue;
                }
                object current = top.Current;
                if (current is IEnumerator nested) { co.stack.Push(nested); continue; }
                if (current is WaitForSeconds s) s.until = Time.time + s.seconds;
                co.wait = current;
                co.frame = Time.frameCount;
                return;
            }
        }

        static void runCoroutines()
        {
            foreach (Coroutine co in coroutines.ToArray())
            {
                if (co.done || co.frame == Time.frameCount) continue;
                if (co.owner == null || !co.owner.gameObject.activeInHierarchy) continue;
                if (waiting(co)) continue;
                step(co);
            }
        }

        internal static void addInvoke(MonoBehaviour mb, string name, float time)
        {
            invokes.Add(new Invocation { target = mb, methodName = name, time = Time.time + time });
        }

        internal static void cancelInvoke(MonoBehaviour mb, string name)
        {
            invokes.RemoveAll(i => i.target == (object)mb && (name == null || i.methodName == name));
        }

        static void runInvokes()
        {
            foreach (Invocation i in invokes.ToArray())
            {
                if (!invokes.Contains(i) || Time.time < i.time) continue;
                if (i.target == null) { invokes.Remove(i); continue; }
                invokes.Remove(i);
                call(i.target, i.methodName);
            }
        }

        // ---- the frame ----

        static IEnumerable<MonoBehaviour> live()
        {
            return objects.ToArray().Where(g => g.activeInHierarchy).SelectMany(g => g.components.OfType<MonoBehaviour>().ToArray());
        }

        static void each(string message, Func<MonoBehaviour, bool> when = null)
        {
            foreach (MonoBehaviour mb in live().ToArray())
            {
                if (mb.destroyed || !mb.isActiveAndEnabled || !mb.started) continue;
                if (when != null && !when(mb)) continue;
                call(mb, message);
            }
        }

        /// <summary>Application.Quit: every running behaviour gets OnApplicationQuit.</summary>
        internal static void quit() { each("OnApplicationQuit"); }

        static void runStarts()
        {
            foreach (MonoBehaviour mb in live().ToArray())
            {
                if (mb.started || mb.destroyed || !mb.isActiveAndEnabled) continue;
                mb.started = true;
                call(mb, "Start");
            }
        }

        internal static void frame()
        {
            inFrame = true;
            try
            {
                Time.advance();
                Input.beginFrame();
                SceneManagement.SceneManager.loadPending();
                runStarts();
                // Runs once every frame here, whereas Unity calls FixedUpdate on its own fixed
                // timestep, so a Unity frame can have none or several.
                each("FixedUpdate");
                StandIn.Player.stay();
                runStarts();
                each("Update");
                runInvokes();
                runCoroutines();
                Animator.advance(objects.ToArray(), Time.deltaTime);
                each("LateUpdate");
                // Called once a frame here; Unity sends OnGUI once for each GUI event, which is at
                // least a layout pass and a repaint pass every frame.
                each("OnGUI");
                GUI.press = null;
                runDestroys();
                Input.endFrame();
            }
            finally
            {
                inFrame = false;
            }
            SceneManagement.SceneManager.loadPending();
        }

        /// <summary>The end of the frame that delivered input: due destroys, then a scene asked for.</summary>
        internal static void endDelivery()
        {
            runDestroys();
            SceneManagement.SceneManager.loadPending();
        }

        static void runDestroys()
        {
            foreach (var pair in destroys.ToArray())
            {
                if (pair.Value > Time.time) continue;
                destroys.Remove(pair);
                destroyNow(pair.Key);
            }
        }

        /// <summary>Destroys the scene's objects (not the DontDestroyOnLoad ones) before another scene is built.</summary>
        internal static void unloadScene()
        {
            foreach (GameObject go in objects.ToArray())
            {
                if (go.transform.parent == null && !go.dontDestroy) destroyNow(go);
            }
            sceneStamp++;
        }

        internal static void levelLoaded(int index)
        {
            foreach (MonoBehaviour mb in live().ToArray())
            {
                if (!mb.destroyed && mb.isActiveAndEnabled) call(mb, "OnLevelWasLoaded", index, true);
            }
        }
    }
}
