// Stand-in for the Unity engine (UnityEngine): trigger physics, rendering, audio, UI and image-effect
// components as plain state, with no renderer or sound device.
using System;
using System.Collections.Generic;
using System.Linq;
using UnityEngine.Events;

namespace UnityEngine
{
    public class Collider : Component
    {
        public bool enabled = true;
        public bool isTrigger;

        internal Rigidbody attachedRigidbody
        {
            get
            {
                for (var t = transform; t != null; t = t.parent)
                {
                    var rb = t.GetComponent<Rigidbody>();
                    if (rb != null) return rb;
                }
                return null;
            }
        }
    }

    public class SphereCollider : Collider
    {
        public Vector3 center;
        public float radius = 0.5f;
    }

    public class BoxCollider : Collider
    {
        public Vector3 center;
        public Vector3 size = Vector3.one;
    }

    public class Rigidbody : Component
    {
        public bool isKinematic;

        public Vector3 position
        {
            get { return transform.position; }
            set { transform.position = value; }
        }
    }

    /// <summary>Trigger overlaps: pairs in which one side has a Rigidbody and one side is a trigger.</summary>
    static class Physics
    {
        internal static void Triggers(HashSet<(Collider, Collider)> touching)
        {
            var colliders = new List<Collider>();
            foreach (var go in UnityPlayer.Objects)
                if (go.activeInHierarchy)
                    foreach (var c in go.components)
                        if (c is Collider col && col.enabled) colliders.Add(col);

            var bodies = colliders.ToDictionary(c => c, c => c.attachedRigidbody);
            var now = new HashSet<(Collider, Collider)>();
            for (int i = 0; i < colliders.Count; i++)
                for (int j = i + 1; j < colliders.Count; j++)
                {
                    Collider a = colliders[i], b = colliders[j];
                    if (!a.isTrigger && !b.isTrigger) continue;
                    if (bodies[a] == null && bodies[b] == null || bodies[a] == bodies[b]) continue;
                    if (Overlap(a, b)) now.Add((a, b));
                }

            var entered = now.Where(p => !touching.Contains(p)).ToList();
            var exited = touching.Where(p => !now.Contains(p) && Takes(p.Item1) && Takes(p.Item2)).ToList();
            touching.Clear();
            touching.UnionWith(now);
            foreach (var p in entered) Tell(p, "OnTriggerEnter");
            foreach (var p in exited) Tell(p, "OnTriggerExit");
        }

        static bool Takes(Collider c)
        {
            return c.gameObject.components.Contains(c) && c.enabled && c.gameObject.activeInHierarchy && c.gameObject.inScene;
        }

        static void Tell((Collider, Collider) pair, string message)
        {
            if (!Takes(pair.Item1) || !Takes(pair.Item2)) return;
            Send(pair.Item1, pair.Item2, message);
            Send(pair.Item2, pair.Item1, message);
        }

        static void Send(Collider self, Collider other, string message)
        {
            foreach (var c in self.gameObject.components.ToList())
                if (c is MonoBehaviour mb && self.gameObject.activeInHierarchy) UnityPlayer.Send(mb, message, other);
        }

        static bool Overlap(Collider a, Collider b)
        {
            if (a is SphereCollider sa && b is SphereCollider sb)
            {
                Sphere(sa, out var ca, out var ra);
                Sphere(sb, out var cb, out var rb);
                return Vector3.Distance(ca, cb) <= ra + rb;
            }
            if (a is BoxCollider ba && b is BoxCollider bb)
            {
                Bounds(ba, out var mina, out var maxa);
                Bounds(bb, out var minb, out var maxb);
                return mina.x <= maxb.x && minb.x <= maxa.x && mina.y <= maxb.y && minb.y <= maxa.y && mina.z <= maxb.z && minb.z <= maxa.z;
            }
            if (a is BoxCollider box && b is SphereCollider sphere) return SphereBox(sphere, box);
            if (a is SphereCollider sphere2 && b is BoxCollider box2) return SphereBox(sphere2, box2);
            return false;
        }

        static void Sphere(SphereCollider s, out Vector3 center, out float radius)
        {
            center = s.transform.TransformPoint(s.center);
            Vector3 scale = s.transform.lossyScale;
            radius = s.radius * Mathf.Max(Mathf.Abs(scale.x), Mathf.Max(Mathf.Abs(scale.y), Mathf.Abs(scale.z)));
        }

        /// <summary>The point of the box nearest the sphere's centre, in the box's own space, then back in the world.</summary>
        static bool SphereBox(SphereCollider s, BoxCollider box)
        {
            Sphere(s, out var center, out var radius);
            Vector3 local = box.transform.InverseTransformPoint(center) - box.center;
            Vector3 half = box.size * 0.5f;
            var nearest = new Vector3(Mathf.Clamp(local.x, -half.x, half.x), Mathf.Clamp(local.y, -half.y, half.y), Mathf.Clamp(local.z, -half.z, half.z));
            return Vector3.Distance(box.transform.TransformPoint(nearest + box.center), center) <= radius;
        }

        static void Bounds(BoxCollider box, out Vector3 min, out Vector3 max)
        {
            min = new Vector3(float.MaxValue, float.MaxValue, float.MaxValue);
            max = -min;
            Vector3 half = box.size * 0.5f;
            for (int i = 0; i < 8; i++)
            {
                var corner = new Vector3((i & 1) == 0 ? -half.x : half.x, (i & 2) == 0 ? -half.y : half.y, (i & 4) == 0 ? -half.z : half.z);
                Vector3 p = box.transform.TransformPoint(box.center + corner);
                min = Vector3.Min(min, p);
                max = Vector3.Max(max, p);
            }
        }
    }

    public class Material : Object
    {
        public Color color = Color.white;

        public Material() { }

        public Material(Material source)
        {
            name = source.name;
            color = source.color;
        }

        public Color GetColor(string property) { return color; }

        public void SetColor(string property, Color value) { color = value; }
    }

    public class Renderer : Component
    {
        public Material sharedMaterial;
        bool ownCopy;

        /// <summary>The renderer's own copy of its material, made on first use.</summary>
        public Material material
        {
            get
            {
                if (!ownCopy && sharedMaterial != null)
                {
                    sharedMaterial = new Material(sharedMaterial) { name = sharedMaterial.name + " (Instance)" };
                    ownCopy = true;
                }
                return sharedMaterial;
            }
            set
            {
                sharedMaterial = value;
                ownCopy = false;
            }
        }
    }

    public class MeshRenderer : Renderer { }

    public class ParticleSystem : Component
    {
        public bool isPlaying { get; private set; }
        public void Play() { isPlaying = true; }
        public void Stop() { isPlaying = false; }
    }

    public class Sprite : Object { }

    public class Animator : Behaviour { }

    public class CanvasGroup : Behaviour
    {
        public float alpha = 1f;
        public bool interactable = true;
    }

    public class AudioSource : Behaviour
    {
        public float volume = 1f;
        public float pitch = 1f;
        public bool ignoreListenerVolume;
        bool paused;

        public bool isPlaying { get; private set; }

        public void Play() { isPlaying = true; paused = false; }
        public void Stop() { isPlaying = false; paused = false; }
        public void Pause() { if (isPlaying) { isPlaying = false; paused = true; } }
        public void UnPause() { if (paused) { isPlaying = true; paused = false; } }
    }

    public static class AudioListener
    {
        public static float volume = 1f;
    }
}

namespace UnityEngine.Events
{
    public delegate void UnityAction();
    public delegate void UnityAction<T0>(T0 arg0);

    [Serializable]
    public class UnityEvent
    {
        readonly List<UnityAction> calls = new List<UnityAction>();
        public void AddListener(UnityAction call) { calls.Add(call); }
        public void Invoke() { foreach (var call in calls.ToList()) call(); }
    }

    [Serializable]
    public class UnityEvent<T0>
    {
        readonly List<UnityAction<T0>> calls = new List<UnityAction<T0>>();
        public void AddListener(UnityAction<T0> call) { calls.Add(call); }
        public void Invoke(T0 arg0) { foreach (var call in calls.ToList()) call(arg0); }
    }
}

namespace UnityEngine.UI
{
    public class Graphic : Behaviour
    {
        public Color color = Color.white;
    }

    public class Image : Graphic
    {
        public Sprite sprite;
    }

    public class Text : Graphic
    {
        public string text = "";
    }

    public class Selectable : Behaviour
    {
        public bool interactable = true;

        /// <summary>Interactable, and no CanvasGroup on it or above it says otherwise.</summary>
        public bool IsInteractable()
        {
            if (!interactable) return false;
            for (var t = transform; t != null; t = t.parent)
                foreach (var c in t.gameObject.components)
                    if (c is CanvasGroup group && group.enabled && !group.interactable) return false;
            return true;
        }

        /// <summary>Stand-in for the event system: whether a finger on it reaches it.</summary>
        protected bool TakesClick() { return isActiveAndEnabled && IsInteractable(); }
    }

    public class Button : Selectable
    {
        [Serializable]
        public class ButtonClickedEvent : UnityEvent { }

        public ButtonClickedEvent onClick = new ButtonClickedEvent();

        /// <summary>Stand-in for the event system: a finger lifted on the button.</summary>
        public bool OnPointerClick()
        {
            if (!TakesClick()) return false;
            onClick.Invoke();
            return true;
        }
    }

    public class Toggle : Selectable
    {
        [Serializable]
        public class ToggleEvent : UnityEvent<bool> { }

        public ToggleEvent onValueChanged = new ToggleEvent();
        bool isOn_ = true;

        public bool isOn
        {
            get { return isOn_; }
            set
            {
                if (isOn_ == value) return;
                isOn_ = value;
                onValueChanged.Invoke(value);
            }
        }

        /// <summary>Stand-in for the event system: a finger lifted on the toggle.</summary>
        public bool OnPointerClick()
        {
            if (!TakesClick()) return false;
            isOn = !isOn;
            return true;
        }
    }
}

namespace UnityStandardAssets.ImageEffects
{
    /// <summary>Stand-in for the Standard Assets vignette image effect: only its intensity.</summary>
    public class VignetteAndChromaticAberration : UnityEngine.MonoBehaviour
    {
        public float intensity = 0.036f;
    }
}
