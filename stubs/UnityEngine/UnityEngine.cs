// Stand-in for Unity, from what this project's scripts call: 2D, no renderer, sound or collision response.
using System;
using System.Collections;
using System.Collections.Generic;
using System.Linq;
using System.Reflection;
using UnityEngine.SceneManagement;

namespace UnityEngine;

public class Object {
    internal const BindingFlags Members = BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic;

    public static GameObject Instantiate(GameObject original, Vector3 position, Quaternion rotation) {
        var copies = new Dictionary<Object, Object>();
        Collect(original, copies);
        Object Map(Object o) => o != null && copies.TryGetValue(o, out var c) ? c : o;
        foreach (var copy in copies.Values) {
            foreach (var f in copy.GetType().GetFields(Members)) {
                if (f.GetValue(copy) is Object[] a) {
                    a = (Object[])a.Clone();
                    for (int i = 0; i < a.Length; i++) a[i] = Map(a[i]);
                    f.SetValue(copy, a);
                } else if (f.GetValue(copy) is Object o) f.SetValue(copy, Map(o));
            }
        }
        var root = (GameObject)copies[original];
        root.transform.localPosition = position;
        root.transform.localRotation = rotation;
        Engine.objects.AddRange(copies.Values.OfType<GameObject>());
        return root;
    }

    static void Collect(GameObject g, Dictionary<Object, Object> copies) {
        foreach (var o in g.components.Prepend<Object>(g)) copies[o] = (Object)o.MemberwiseClone();
        foreach (var child in g.transform.children) Collect(child.gameObject, copies);
    }

    /// <summary>
    /// Removal waits for the end of the frame as in Unity, but this stub only takes a GameObject,
    /// while Unity's Destroy also removes a single component.
    /// </summary>
    public static void Destroy(Object obj) => Engine.doomed.Add((GameObject)obj);

    public static T FindObjectOfType<T>() where T : Object => Engine.All<T>().FirstOrDefault();

    public static Object[] FindObjectsOfType(Type type) {
        var found = Engine.All<Object>().Where(type.IsInstanceOfType).ToArray();
        var typed = (Object[])Array.CreateInstance(type, found.Length);
        found.CopyTo(typed, 0);
        return typed;
    }
}

public class GameObject : Object {
    public string tag;
    public int layer;
    public Transform transform;
    internal Component[] components = new Component[0];

    public GameObject(bool inScene = true) {
        transform = AddComponent<Transform>();
        if (inScene) Engine.objects.Add(this);
    }

    public T AddComponent<T>() where T : Component, new() {
        var c = new T { gameObject = this };
        components = components.Append(c).ToArray();
        return c;
    }

    public T GetComponent<T>() => components.OfType<T>().FirstOrDefault();
}

public class Component : Object {
    public GameObject gameObject;
    public Transform transform => gameObject.transform;
    public string tag => gameObject.tag;
    public T GetComponent<T>() => gameObject.GetComponent<T>();
}

public class Behaviour : Component {
    public bool enabled = true;
}

public class MonoBehaviour : Behaviour {
    internal bool started;
    public void StartCoroutine(IEnumerator routine) => Engine.Step(this, routine);
}

public class Transform : Component {
    public Vector3 localPosition, localScale = new Vector3(1, 1, 1);
    public Quaternion localRotation;
    Transform parent;
    internal Transform[] children = new Transform[0];

    public void SetParent(Transform p) {
        parent = p;
        p.children = p.children.Append(this).ToArray();
    }

    public Vector3 position => parent == null ? localPosition : parent.position + parent.rotation * localPosition;
    public Quaternion rotation => parent == null ? localRotation : parent.rotation * localRotation;

    public Vector3 right => rotation * new Vector3(1, 0);
    public Vector3 up => rotation * new Vector3(0, 1);
}

public class WaitForSeconds {
    internal float seconds;
    public WaitForSeconds(float seconds) => this.seconds = seconds;
}

public static class Engine {
    public static readonly List<GameObject> objects = new();
    internal static readonly List<GameObject> doomed = new();
    static readonly List<(MonoBehaviour owner, IEnumerator routine, float due)> waiting = new();
    static HashSet<(CircleCollider2D, CircleCollider2D)> touching = new();

    internal static IEnumerable<T> All<T>() => objects.ToArray().SelectMany(g => g.components.OfType<T>());

    static IEnumerable<MonoBehaviour> Enabled(bool started) => All<MonoBehaviour>().Where(b => b.enabled && b.started == started);

    static void Send(MonoBehaviour b, string message, params object[] args) => b.GetType().GetMethod(message, Object.Members)?.Invoke(b, args);

    internal static void Step(MonoBehaviour owner, IEnumerator routine) {
        if (routine.MoveNext()) waiting.Add((owner, routine, Time.timeSinceLevelLoad + Math.Max((routine.Current as WaitForSeconds)?.seconds ?? 0, 0.01f)));
    }

    public static void Frame() {
        foreach (var b in Enabled(false)) {
            b.started = true;
            Send(b, "Start");
        }
        // FixedUpdate runs exactly once per frame here, where Unity may run it zero or several
        // times in a frame.
        foreach (var b in Enabled(true)) Send(b, "FixedUpdate");
        foreach (var rb in All<Rigidbody2D>()) {
            rb.transform.localPosition += (Vector3)(rb.velocity * Time.deltaTime);
            rb.transform.localRotation *= Quaternion.Euler(0, 0, rb.angularVelocity * Time.deltaTime);
        }
        var colliders = All<CircleCollider2D>().Where(c => c.enabled).ToArray();
        // Any two enabled circle colliders that begin to overlap send OnTriggerEnter2D to each
        // side; Unity needs one of them marked as a trigger and a Rigidbody2D on at least one, and
        // also sends stay and exit messages, which this stub never sends.
        var now = colliders.SelectMany(a => colliders.Where(b => b != a && Vector2.Distance(a.bounds.center, b.bounds.center) <= a.worldRadius + b.worldRadius).Select(b => (a, b))).ToHashSet();
        foreach (var (a, b) in now.Except(touching)) {
            foreach (var m in a.gameObject.components.OfType<MonoBehaviour>()) Send(m, "OnTriggerEnter2D", b);
        }
        touching = now;
        foreach (var b in Enabled(true)) Send(b, "Update");
        waiting.RemoveAll(w => !objects.Contains(w.owner.gameObject));
        foreach (var w in waiting.Where(w => w.due <= Time.timeSinceLevelLoad + 0.001f).ToArray()) {
            waiting.Remove(w);
            Step(w.owner, w.routine);
        }
        foreach (var g in doomed) Remove(g);
        doomed.Clear();
        Time.frames++;
        Input.last = new(Input.held);
        if (SceneManager.next is string scene) {
            objects.Clear();
            Time.frames = 0;
            SceneManager.next = null;
            SceneManager.scenes[SceneManager.active = scene]();
        }
    }

    static void Remove(GameObject g) {
        objects.Remove(g);
        foreach (var child in g.transform.children) Remove(child.gameObject);
    }
}

public static class Time {
    /// <summary>
    /// The step is fixed at 0.02 s, where in Unity deltaTime is the measured length of each frame.
    /// </summary>
    internal const float deltaTime = 0.02f;
    internal static int frames;
    public static float timeSinceLevelLoad => frames * deltaTime;
}

public enum KeyCode { Space, Mouse0, LeftArrow, RightArrow, UpArrow, DownArrow }

// The axes read the arrow keys, as in Unity's default settings.
public static class Input {
    public static HashSet<KeyCode> held = new();
    internal static HashSet<KeyCode> last = new();
    public static bool GetKey(KeyCode key) => held.Contains(key);
    public static bool GetKeyDown(KeyCode key) => held.Contains(key) && !last.Contains(key);
    /// <summary>
    /// Returns -1, 0 or 1 at once, unlike Unity's GetAxis, which eases toward those values.
    /// </summary>
    public static float GetAxis(string axis) => axis == "Horizontal" ? Axis(KeyCode.RightArrow, KeyCode.LeftArrow) : Axis(KeyCode.UpArrow, KeyCode.DownArrow);
    static float Axis(KeyCode plus, KeyCode minus) => (GetKey(plus) ? 1 : 0) - (GetKey(minus) ? 1 : 0);
}

public static class PlayerPrefs {
    /// <summary>
    /// Values live in memory only and are lost when the process ends; Unity saves them between
    /// runs.
    /// </summary>
    static readonly Dictionary<string, int> ints = new();
    public static int GetInt(string key, int defaultValue) => ints.GetValueOrDefault(key, defaultValue);
    public static void SetInt(string key, int value) => ints[key] = value;
}

public static class Random {
    static readonly System.Random random = new();
    public static int Range(int min, int max) => random.Next(min, max);
}

public static class Mathf {
    public static int Max(int a, int b) => Math.Max(a, b);
    public static float Cos(float f) => MathF.Cos(f);
    public static float Sin(float f) => MathF.Sin(f);
}

public static class Gizmos {
    /// <summary>
    /// Draws nothing, where Unity draws the line in the editor's Scene view.
    /// </summary>
    public static void DrawLine(Vector3 from, Vector3 to) { }
}

public struct Vector2 {
    public float x, y;
    public Vector2(float x, float y) => (this.x, this.y) = (x, y);
    public static Vector2 zero => default;
    public float magnitude => MathF.Sqrt(x * x + y * y);
    public Vector2 normalized => magnitude > 0 ? this * (1 / magnitude) : zero;
    public static float Distance(Vector2 a, Vector2 b) => new Vector2(a.x - b.x, a.y - b.y).magnitude;
    public static Vector2 operator *(Vector2 v, float f) => new Vector2(v.x * f, v.y * f);
    public static Vector2 operator *(float f, Vector2 v) => v * f;
    public static implicit operator Vector3(Vector2 v) => new Vector3(v.x, v.y);
    public static implicit operator Vector2(Vector3 v) => new Vector2(v.x, v.y);
}

public struct Vector3 {
    public float x, y, z;
    public Vector3(float x, float y, float z = 0) => (this.x, this.y, this.z) = (x, y, z);
    public static Vector3 operator +(Vector3 a, Vector3 b) => new Vector3(a.x + b.x, a.y + b.y, a.z + b.z);
    public static Vector3 operator -(Vector3 a, Vector3 b) => new Vector3(a.x - b.x, a.y - b.y, a.z - b.z);
    public static Vector3 operator *(Vector3 v, float f) => new Vector3(v.x * f, v.y * f, v.z * f);
}

// A turn about z.
public struct Quaternion {
    float degrees;
    public static Quaternion Euler(float x, float y, float z) => new Quaternion { degrees = z };
    public Vector3 eulerAngles => new Vector3(0, 0, (degrees % 360 + 360) % 360);
    public static Quaternion operator *(Quaternion a, Quaternion b) => Euler(0, 0, a.degrees + b.degrees);
    public static Vector3 operator *(Quaternion q, Vector3 v) {
        float turn = q.degrees * MathF.PI / 180, cos = MathF.Cos(turn), sin = MathF.Sin(turn);
        return new Vector3(cos * v.x - sin * v.y, sin * v.x + cos * v.y, v.z);
    }
}

public struct Color {
    public float r, g, b, a;
    public Color(float r, float g, float b, float a = 1) => (this.r, this.g, this.b, this.a) = (r, g, b, a);
}

public struct Bounds {
    public Vector3 center;
}

public struct LayerMask {
    int mask;
    public static implicit operator int(LayerMask m) => m.mask;
    public static implicit operator LayerMask(int mask) => new LayerMask { mask = mask };
}

public enum ForceMode2D { Impulse }

public class Rigidbody2D : Component {
    public Vector2 velocity;
    public float angularVelocity;
    public void AddForce(Vector2 force, ForceMode2D mode) => velocity = (Vector3)velocity + force; // mass 1
}

public class Collider2D : Behaviour {
    public Bounds bounds => new Bounds { center = transform.position };
}

public class CircleCollider2D : Collider2D {
    public float radius = 0.5f;
    internal float worldRadius => radius * transform.localScale.x;
}

public struct RaycastHit2D {
    public Collider2D collider;
}

public static class Physics2D {
    public static RaycastHit2D Raycast(Vector2 origin, Vector2 direction, float distance, int layerMask) {
        var hit = new RaycastHit2D();
        var d = direction.normalized;
        foreach (var c in Engine.All<CircleCollider2D>().Where(c => c.enabled && (layerMask & 1 << c.gameObject.layer) != 0)) {
            Vector2 m = c.bounds.center - (Vector3)origin;
            float along = m.x * d.x + m.y * d.y, r = c.worldRadius, off = m.x * m.x + m.y * m.y - along * along;
            float at = m.magnitude <= r ? 0 : along - MathF.Sqrt(r * r - off);
            if (off <= r * r && at >= 0 && at <= distance) {
                distance = at;
                hit.collider = c;
            }
        }
        return hit;
    }
}

public class SpriteRenderer : Behaviour {
    public Color color = new Color(1, 1, 1);
    public Material material = new Material();
}

public class Material { }

public class Sprite { }

public class AudioSource : Behaviour {
    public void Play() { }
    public void Stop() { }
}

public class ParticleSystem : Component {
    public void Play() { }
    public void Stop() { }
}
