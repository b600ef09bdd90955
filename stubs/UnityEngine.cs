// Stand-in for the Unity engine's objects and components (UnityEngine): only what the game, the example and the tests call.
using System;
using System.Collections;
using System.Collections.Generic;
using System.Linq;
using System.Reflection;
using Unity.Netcode;

namespace UnityEngine;

public class Object
{
    public virtual string name { get; set; }

    // Copies the object with its children and components; references into the original's hierarchy point into the copy.
    public static GameObject Instantiate(GameObject original, Vector3 position, Quaternion rotation, Transform parent = null)
    {
        var map = new Dictionary<object, object>();
        foreach (var o in Tree(original)) {
            map[o] = o.MemberwiseClone();
            foreach (var c in o.components) map[c] = c.MemberwiseClone();
        }
        foreach (var copy in map.Values) {
            for (var t = copy.GetType(); t != null; t = t.BaseType) {
                foreach (var f in t.GetFields(BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic | BindingFlags.DeclaredOnly)) {
                    var v = f.GetValue(copy);
                    if (v is NetworkVariableBase n) {
                        v = n.Copy();
                    } else if (v is IList l) {
                        var list = (IList)Activator.CreateInstance(v.GetType());
                        foreach (var e in l) list.Add(map.GetValueOrDefault(e, e));
                        v = list;
                    } else if (v != null) {
                        v = map.GetValueOrDefault(v, v);
                    }
                    f.SetValue(copy, v);
                }
            }
        }
        var root = (GameObject)map[original];
        Engine.Objects.AddRange(Tree(root));
        root.name += "(Clone)";
        root.transform.position = position;
        root.transform.rotation = rotation;
        root.transform.parent = null;
        if (parent != null) root.transform.SetParent(parent);
        return root;
    }

    // The object and its children leave the scene.
    public static void Destroy(GameObject obj)
    {
        // Removal is immediate and OnDestroy is never sent, whereas Unity destroys at the end of
        // the frame; a destroyed object also stays unequal to null here.
        foreach (var o in Tree(obj)) Engine.Objects.Remove(o);
    }

    static IEnumerable<GameObject> Tree(GameObject o) => o.transform.children.SelectMany(c => Tree(c.gameObject)).Prepend(o);
}

public class GameObject : Object
{
    public string tag;
    public Transform transform;
    internal List<Component> components = new List<Component>();
    bool active = true;

    public GameObject(string name)
    {
        this.name = name;
        transform = AddComponent<Transform>();
        Engine.Objects.Add(this);
    }

    public bool activeSelf => active;
    public bool activeInHierarchy => active && (transform.parent == null || transform.parent.gameObject.activeInHierarchy);
    public void SetActive(bool value) => active = value;

    public T AddComponent<T>() where T : Component, new()
    {
        // Awake is not called here, unlike Unity's AddComponent.
        var c = new T { gameObject = this };
        components.Add(c);
        return c;
    }

    public T GetComponent<T>() => components.OfType<T>().FirstOrDefault();
    public T GetComponentInChildren<T>() => GetComponent<T>() ?? transform.children.Select(c => c.gameObject.GetComponentInChildren<T>()).FirstOrDefault(c => c != null);

    // An active object of the scene by name, or by a path of names such as "Main Camera/Canvas/DeathMessage".
    public static GameObject Find(string name) => Engine.Objects.FirstOrDefault(o => o.activeInHierarchy && Path(o).EndsWith("/" + name));
    static string Path(GameObject o) => (o.transform.parent == null ? "" : Path(o.transform.parent.gameObject)) + "/" + o.name;
}

public class Component : Object
{
    public GameObject gameObject;
    public Transform transform => gameObject.transform;
    public string tag => gameObject.tag;
    public override string name { get => gameObject.name; set => gameObject.name = value; }
    public T GetComponent<T>() => gameObject.GetComponent<T>();
    public T GetComponentInChildren<T>() => gameObject.GetComponentInChildren<T>();
}

public class Behaviour : Component
{
    public bool enabled = true;
}

public class MonoBehaviour : Behaviour
{
    public void StartCoroutine(IEnumerator routine) => Engine.StartCoroutine(this, routine);
    public static void print(object message) => Console.WriteLine(message);
}

public class Transform : Component
{
    public Vector3 position;
    public Quaternion rotation;
    public Vector3 localScale = Vector3.one;
    public Transform parent;
    internal List<Transform> children = new List<Transform>();

    public Vector3 up => rotation * Vector3.up;
    public Transform GetChild(int index) => children[index];
    public void Rotate(Vector3 eulers) => rotation *= Quaternion.Euler(eulers);
    /// <summary>
    /// Ignores localScale, unlike Unity.
    /// </summary>
    public Vector3 TransformPoint(Vector3 point) => position + rotation * point;

    public void SetParent(Transform p)
    {
        // The old parent's list keeps this child, and a null parent throws here, where Unity
        // detaches.
        parent = p;
        p.children.Add(this);
    }
}

public class Camera : Behaviour
{
    /// <summary>
    /// The first camera in the scene, whatever its tag; Unity picks only one tagged MainCamera.
    /// </summary>
    public static Camera main => Engine.Objects.Select(o => o.GetComponent<Camera>()).FirstOrDefault(c => c != null);
}

public class Canvas : Behaviour
{
    public Camera worldCamera;
}

public enum RigidbodyConstraints2D { None, FreezePosition }

// Mass 1; a force adds itself times deltaTime to the velocity.
public class Rigidbody2D : Component
{
    public Vector2 velocity;
    public float angularVelocity;
    public RigidbodyConstraints2D constraints;

    public void AddForce(Vector2 force) => velocity += force * Time.deltaTime;
    public void AddRelativeForce(Vector2 force) => AddForce(transform.rotation * force);
    public void AddTorque(float torque) => angularVelocity += torque * Time.deltaTime;
}

// A circle as wide as its object's larger scale.
public class Collider2D : Behaviour
{
    public bool isTrigger;
}

public class EdgeCollider2D : Collider2D
{
}

public class Collision2D
{
    public GameObject gameObject;
}
