// Stand-in for the Unity player loop (UnityEngine): the scene, one frame at a time, its time, input and plain 2D physics.
using System;
using System.Collections;
using System.Collections.Generic;
using System.Linq;
using System.Reflection;
using UnityEngine.Rendering;

namespace UnityEngine;

public static class Engine
{
    public static List<GameObject> Objects = new List<GameObject>();
    public static string Scene;
    public static Action<string> Build;
    public static bool Quit;
    internal static string nextScene;
    static HashSet<MonoBehaviour> started = new HashSet<MonoBehaviour>();
    static List<(MonoBehaviour owner, IEnumerator routine)> routines = new List<(MonoBehaviour, IEnumerator)>();
    static HashSet<(Collider2D, Collider2D)> touching = new HashSet<(Collider2D, Collider2D)>();

    // No scene waits to load and every behaviour has started.
    public static bool Settled => nextScene == null && Behaviours().All(started.Contains);

    public static void Load(string scene)
    {
        Objects.Clear();
        Scene = scene;
        nextScene = null;
        Build(scene);
    }

    public static void Frame()
    {
        Time.time += Time.deltaTime;
        // Only Start and Update are sent, never Awake, OnEnable, FixedUpdate or LateUpdate as
        // Unity does.
        foreach (var b in Behaviours()) {
            if (Objects.Contains(b.gameObject) && started.Add(b)) Send(b, "Start");
        }
        foreach (var b in Behaviours()) {
            if (Objects.Contains(b.gameObject) && started.Contains(b)) Send(b, "Update");
        }
        foreach (var r in routines.ToList()) {
            if (!Objects.Contains(r.owner.gameObject)) routines.Remove(r);
            else if (!(r.routine.Current is WaitForSeconds w && Time.time < w.until) && !r.routine.MoveNext()) routines.Remove(r);
        }
        Physics();
        if (nextScene != null) Load(nextScene);
    }

    internal static void StartCoroutine(MonoBehaviour owner, IEnumerator routine)
    {
        if (routine.MoveNext()) routines.Add((owner, routine));
    }

    static List<MonoBehaviour> Behaviours() => Objects.Where(o => o.activeInHierarchy).SelectMany(o => o.components.OfType<MonoBehaviour>()).Where(b => b.enabled).ToList();

    static void Send(MonoBehaviour b, string method, params object[] args)
    {
        b.GetType().GetMethod(method, BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic)?.Invoke(b, args);
    }

    // Moves the bodies, then tells both objects of each pair of colliders that has just begun to overlap.
    static void Physics()
    {
        var live = Objects.Where(o => o.activeInHierarchy).ToList();
        foreach (var rb in live.Select(o => o.GetComponent<Rigidbody2D>()).Where(rb => rb != null)) {
            // Moves by velocity alone, with no gravity, drag or mass, unlike Unity's Rigidbody2D.
            if (rb.constraints != RigidbodyConstraints2D.FreezePosition) rb.transform.position += (Vector3)(rb.velocity * Time.deltaTime);
            rb.transform.rotation *= Quaternion.Euler(0, 0, rb.angularVelocity * Time.deltaTime);
        }
        var colliders = live.Select(o => o.GetComponent<Collider2D>()).Where(c => c != null && c.enabled).ToList();
        var now = new HashSet<(Collider2D, Collider2D)>();
        for (int i = 0; i < colliders.Count; i++) {
            for (int j = i + 1; j < colliders.Count; j++) {
                Collider2D a = colliders[i], b = colliders[j];
                float dx = a.transform.position.x - b.transform.position.x, dy = a.transform.position.y - b.transform.position.y;
                if (MathF.Sqrt(dx * dx + dy * dy) < Radius(a) + Radius(b) && now.Add((a, b)) && !touching.Contains((a, b))) {
                    Contact(a, b);
                    Contact(b, a);
                }
            }
        }
        touching = now;
    }

    /// <summary>
    /// Every collider is a circle here, whatever its type, so overlap compares centre distance with
    /// half the larger scale of each; Unity uses the real shapes.
    /// </summary>
    static float Radius(Collider2D c) => Math.Max(c.transform.localScale.x, c.transform.localScale.y) / 2;

    static void Contact(Collider2D self, Collider2D other)
    {
        if (!Objects.Contains(self.gameObject) || !Objects.Contains(other.gameObject)) return;
        foreach (var b in self.gameObject.components.OfType<MonoBehaviour>()) {
            if (self.isTrigger || other.isTrigger) Send(b, "OnTriggerEnter2D", other);
            else Send(b, "OnCollisionEnter2D", new Collision2D { gameObject = other.gameObject });
        }
    }
}

public static class Time
{
    public static float time;
    /// <summary>
    /// A fixed step, unlike Unity's varying frame time: 50 frames are one second of game time.
    /// </summary>
    public static float deltaTime = 0.02f;
}

public enum KeyCode { Space, Return, Escape, M }

public static class Input
{
    public static HashSet<KeyCode> keysDown = new HashSet<KeyCode>();
    public static Dictionary<string, float> axes = new Dictionary<string, float>();
    public static bool GetKeyDown(KeyCode key) => keysDown.Contains(key);
    public static float GetAxis(string axisName) => axes.GetValueOrDefault(axisName);
}

public class WaitForSeconds
{
    internal float until;
    public WaitForSeconds(float seconds) => until = Time.time + seconds;
}

public static class Application
{
    public static void Quit() => Engine.Quit = true;
}

public static class SystemInfo
{
    public static GraphicsDeviceType graphicsDeviceType;
}
