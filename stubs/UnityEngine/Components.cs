// Stand-in for the Unity engine's plain components: Camera, Animator, renderers, sprites,
// particle systems, canvas groups and text meshes hold what the game sets; nothing is drawn.
using System;
using System.Collections.Generic;

namespace UnityEngine
{
    public class Camera : Behaviour
    {
        public bool orthographic = true;
        public float orthographicSize = 4.8f;
        public Color backgroundColor;
        public static Camera main
        {
            get
            {
                foreach (GameObject g in GameObject.FindGameObjectsWithTag("MainCamera"))
                {
                    Camera c = g.GetComponent<Camera>();
                    if (c != null && c.enabled) return c;
                }
                return null;
            }
        }
        public float aspect => (float)Screen.width / Screen.height;
        /// <summary>Orthographic: the screen's height spans twice orthographicSize around the camera.</summary>
        public Vector3 ScreenToWorldPoint(Vector3 p)
        {
            // Always uses the orthographic mapping and ignores camera rotation, even when
            // orthographic is false, where Unity would project through the perspective frustum.
            // With the default size 4.8 on a 720-pixel-high screen, one pixel is 2 × 4.8 / 720 ≈
            // 0.0133 world units.
            float unit = 2f * orthographicSize / Screen.height;
            Vector3 c = transform.position;
            return new Vector3(c.x + (p.x - Screen.width / 2f) * unit, c.y + (p.y - Screen.height / 2f) * unit, c.z + p.z);
        }
        public Vector3 WorldToScreenPoint(Vector3 w)
        {
            float unit = 2f * orthographicSize / Screen.height;
            Vector3 c = transform.position;
            return new Vector3((w.x - c.x) / unit + Screen.width / 2f, (w.y - c.y) / unit + Screen.height / 2f, w.z - c.z);
        }
        public Vector3 ViewportToWorldPoint(Vector3 v) => ScreenToWorldPoint(new Vector3(v.x * Screen.width, v.y * Screen.height, v.z));
        public Vector3 WorldToViewportPoint(Vector3 w) { Vector3 s = WorldToScreenPoint(w); return new Vector3(s.x / Screen.width, s.y / Screen.height, s.z); }
    }

    public class RuntimeAnimatorController : Object { }

    public struct AnimatorStateInfo
    {
        internal string state;
        internal float started;
        public bool IsName(string name) => state == name || (state != null && state.EndsWith("." + name));
        public int shortNameHash => Animator.StringToHash(state ?? "");
        /// <summary>
        /// normalizedTime is the seconds since the state was played, and length is fixed at 1. In
        /// Unity, normalizedTime is the elapsed time divided by the state's length.
        /// </summary>
        public float normalizedTime => Time.time - started;
        public float length => 1f;
    }

    /// <summary>Animator: records the state played and its parameters; clips don't run, so the host calls animation events.</summary>
    public class Animator : Behaviour
    {
        static readonly Dictionary<int, string> names = new Dictionary<int, string>();
        public RuntimeAnimatorController runtimeAnimatorController;
        public float speed = 1f;
        /// <summary>The states this animator has; the host fills it where the game asks HasState.</summary>
        public List<string> states = new List<string>();
        string current;
        float started;
        /// <summary>Every state played, in order, for the host to read.</summary>
        [NonSerialized] public List<string> played = new List<string>();
        Dictionary<string, float> floats = new Dictionary<string, float>();
        Dictionary<string, bool> bools = new Dictionary<string, bool>();

        /// <summary>
        /// Unity gives a fixed hash for each name. Here it is string.GetHashCode, which on .NET
        /// Core can differ from run to run, so hashes are only good within one run.
        /// </summary>
        public static int StringToHash(string name) { int h = name.GetHashCode(); names[h] = name; return h; }
        public void Play(string stateName) => Play(stateName, -1, 0f);
        public void Play(string stateName, int layer) => Play(stateName, layer, 0f);
        public void Play(string stateName, int layer, float normalizedTime) { current = stateName; started = Time.time; played.Add(stateName); }
        public void Play(int hash) => Play(names.TryGetValue(hash, out string n) ? n : hash.ToString());
        public void Play(int hash, int layer) => Play(hash);
        public void CrossFade(string stateName, float duration) => Play(stateName);
        public void CrossFade(string stateName, float duration, int layer) => Play(stateName);
        public AnimatorStateInfo GetCurrentAnimatorStateInfo(int layer) => new AnimatorStateInfo { state = current, started = started };
        public bool HasState(int layer, int hash) => names.TryGetValue(hash, out string n) && states.Contains(n);
        public void SetFloat(string name, float v) => floats[name] = v;
        public float GetFloat(string name) => floats.TryGetValue(name, out float v) ? v : 0f;
        public void SetBool(string name, bool v) => bools[name] = v;
        public bool GetBool(string name) => bools.TryGetValue(name, out bool v) && v;
        public void SetInteger(string name, int v) => floats[name] = v;
        public int GetInteger(string name) => (int)GetFloat(name);
        /// <summary>
        /// A trigger stays set until ResetTrigger, since no transition here consumes it as Unity's
        /// would.
        /// </summary>
        public void SetTrigger(string name) => bools[name] = true;
        public void ResetTrigger(string name) => bools[name] = false;
        public void Rebind() { }
        public void Update(float dt) { }
    }

    public class StateMachineBehaviour : ScriptableObject
    {
        public virtual void OnStateEnter(Animator animator, AnimatorStateInfo stateInfo, int layerIndex) { }
        public virtual void OnStateExit(Animator animator, AnimatorStateInfo stateInfo, int layerIndex) { }
        public virtual void OnStateUpdate(Animator animator, AnimatorStateInfo stateInfo, int layerIndex) { }
    }

    public class ScriptableObject : Object
    {
        public static T CreateInstance<T>() where T : ScriptableObject, new() => new T();
    }

    public class Sprite : Object
    {
        public Rect rect = new Rect(0, 0, 1, 1);
        public static Sprite Create(string name) => new Sprite { name = name };
    }

    public class Material : Object { public Color color = Color.white; }

    public class Renderer : Component
    {
        public bool enabled = true;
        public string sortingLayerName = "Default";
        public int sortingOrder;
        public Material material = new Material();
        public Material sharedMaterial;
        /// <summary>
        /// Unity's isVisible means some camera renders the object; here it only reflects the
        /// enabled and active state.
        /// </summary>
        public bool isVisible => enabled && gameObject.activeInHierarchy;
    }

    public class SpriteRenderer : Renderer
    {
        public Sprite sprite;
        public Color color = Color.white;
        public bool flipX, flipY;
    }

    public class LineRenderer : Renderer
    {
        public int positionCount;
        Vector3[] points = new Vector3[0];
        public void SetPosition(int i, Vector3 p) { if (i >= points.Length) Array.Resize(ref points, i + 1); points[i] = p; }
        public Vector3 GetPosition(int i) => points[i];
    }

    public class TrailRenderer : Renderer { public float time = 1f; public void Clear() { } }
    public class MeshRenderer : Renderer { }

    public class TextMesh : Component
    {
        public string text = "";
        public Color color = Color.white;
        public int fontSize;
    }

    public class CanvasGroup : Behaviour
    {
        public float alpha = 1f;
        public bool interactable = true;
        public bool blocksRaycasts = true;
    }

    public class Canvas : Behaviour { public int sortingOrder; public string sortingLayerName = "Default"; }

    public class AudioSource : Behaviour
    {
        public bool isPlaying;
        public float volume = 1f;
        public void Play() { isPlaying = true; }
        public void Stop() { isPlaying = false; }
    }

    /// <summary>Particle system: Play/Stop/Simulate set its state; main holds start size and colour.</summary>
    public class ParticleSystem : Component
    {
        public bool isPlaying { get; private set; }
        public bool isStopped => !isPlaying;
        public float time;
        MainModule mainModule = new MainModule();
        public MainModule main => mainModule;
        /// <summary>
        /// Unity's IsAlive stays true after Stop while particles remain; here it is just isPlaying.
        /// </summary>
        public bool IsAlive() => isPlaying;
        public bool IsAlive(bool withChildren) => isPlaying;
        public void Play() => Play(true);
        public void Play(bool withChildren) { isPlaying = true; if (withChildren) foreach (ParticleSystem p in GetComponentsInChildren<ParticleSystem>()) if (p != this) p.isPlaying = true; }
        public void Stop() => Stop(true);
        public void Stop(bool withChildren) { isPlaying = false; if (withChildren) foreach (ParticleSystem p in GetComponentsInChildren<ParticleSystem>(true)) if (p != this) p.isPlaying = false; }
        public void Clear() { }
        public void Pause() { isPlaying = false; }
        public void Simulate(float t) => Simulate(t, true, true);
        public void Simulate(float t, bool withChildren) => Simulate(t, withChildren, true);
        public void Simulate(float t, bool withChildren, bool restart) { time = restart ? t : time + t; }

        [Serializable]
        public class MainModule
        {
            public MinMaxCurve startSize = new MinMaxCurve(1f);
            public MinMaxGradient startColor = new MinMaxGradient(Color.white);
            public MinMaxCurve startLifetime = new MinMaxCurve(1f);
            public MinMaxCurve startSpeed = new MinMaxCurve(1f);
            public float duration = 1f;
            public bool loop;
            public float simulationSpeed = 1f;
        }

        [Serializable]
        public struct MinMaxCurve
        {
            public float constant;
            public MinMaxCurve(float v) { constant = v; }
            public static implicit operator MinMaxCurve(float v) => new MinMaxCurve(v);
        }

        [Serializable]
        public struct MinMaxGradient
        {
            public Color color;
            public MinMaxGradient(Color c) { color = c; }
            public static implicit operator MinMaxGradient(Color c) => new MinMaxGradient(c);
        }
    }
}
