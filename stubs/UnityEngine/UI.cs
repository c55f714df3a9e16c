// Stand-in for the Unity engine's UI, sprite atlas, timeline, playables and event-system
// namespaces: plain holders of what the game sets.
using System;
using System.Collections.Generic;

namespace UnityEngine.UI
{
    [RequireComponent(typeof(RectTransform))]
    public class Graphic : Behaviour
    {
        public Color color = Color.white;
        public bool raycastTarget = true;
        public RectTransform rectTransform => transform as RectTransform;
        public virtual void SetNativeSize() { }
    }

    public class MaskableGraphic : Graphic { }

    public class Text : MaskableGraphic
    {
        public string text = "";
        public int fontSize = 14;
    }

    public class Image : MaskableGraphic
    {
        public enum Type { Simple, Sliced, Tiled, Filled }
        public Sprite sprite;
        public Type type;
        public float fillAmount = 1f;
        /// <summary>
        /// Sets sizeDelta to the sprite's raw pixel width and height; Unity's Image also divides by
        /// pixelsPerUnit and sets anchorMax to anchorMin first.
        /// </summary>
        public override void SetNativeSize() { if (sprite != null) rectTransform.sizeDelta = new Vector2(sprite.rect.width, sprite.rect.height); }
    }

    public class Selectable : Behaviour { public bool interactable = true; }

    public class Button : Selectable
    {
        public class ButtonClickedEvent
        {
            readonly List<Action> listeners = new List<Action>();
            public void AddListener(Action a) { listeners.Add(a); }
            public void RemoveAllListeners() { listeners.Clear(); }
            public void Invoke() { foreach (Action a in listeners.ToArray()) a(); }
        }
        [NonSerialized] public ButtonClickedEvent onClick = new ButtonClickedEvent();
    }
}

namespace UnityEngine.U2D
{
    /// <summary>Sprite atlas: GetSprite gives a blank sprite of that name.</summary>
    public class SpriteAtlas : Object
    {
        /// <summary>
        /// Any name gives a new sprite carrying exactly that name, even one the atlas never held;
        /// Unity's SpriteAtlas returns null for an unknown name.
        /// </summary>
        public Sprite GetSprite(string name) => new Sprite { name = name };
        /// <summary>
        /// Always 0 here; Unity reports how many sprites the atlas packs.
        /// </summary>
        public int spriteCount => 0;
    }
}

namespace UnityEngine.Playables
{
    public class PlayableAsset : ScriptableObject { }

    public class PlayableDirector : Behaviour
    {
        public double time;
        public PlayableAsset playableAsset;
        public bool playing { get; private set; }
        /// <summary>
        /// Play only raises the flag: time is never advanced, whereas Unity's director moves time
        /// forward each frame while playing.
        /// </summary>
        public void Play() { playing = true; }
        public void Stop() { playing = false; }
        public void Pause() { playing = false; }
        /// <summary>
        /// Does nothing here; Unity's Evaluate applies the asset at the current time.
        /// </summary>
        public void Evaluate() { }
    }
}

namespace UnityEngine.Timeline
{
    public class TimelineClip
    {
        public double start;
        public double duration;
        public double end => start + duration;
        public string displayName;
    }

    public class TrackAsset : ScriptableObject
    {
        public List<TimelineClip> clips = new List<TimelineClip>();
        public IEnumerable<TimelineClip> GetClips() => clips;
    }

    public class TimelineAsset : Playables.PlayableAsset
    {
        public List<TrackAsset> tracks = new List<TrackAsset>();
        public int outputTrackCount => tracks.Count;
        public TrackAsset GetOutputTrack(int index) => tracks[index];
    }
}

namespace UnityEngine.EventSystems
{
    public class EventSystem : Behaviour
    {
        /// <summary>
        /// Nothing in this stub assigns current; Unity sets it when an EventSystem is enabled, so
        /// here it stays null until code sets it.
        /// </summary>
        public static EventSystem current;
        /// <summary>
        /// Always false, so no pointer ever counts as over UI; Unity tests the pointer against the
        /// UI raycast results.
        /// </summary>
        public bool IsPointerOverGameObject() => false;
    }
}
