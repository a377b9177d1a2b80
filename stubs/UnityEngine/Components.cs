// Plain stand-in for the Unity engine's built-in components (not Unity's code): 2D physics as plain data with no
// simulation, UI graphics with blank art, silent audio, pointer events and UnityEvent.
using System;
using System.Collections.Generic;

namespace UnityEngine
{
    public class Sprite : Object
    {
    }

    public class AudioClip : Object
    {
    }

    public class AudioSource : Behaviour
    {
        public AudioClip clip;
        public float volume = 1;
        public float pitch = 1;
        public bool loop;

        public bool isPlaying { get; private set; }

        /// <summary>
        /// Plays nothing here, and isPlaying stays true for good, unlike Unity, where it turns
        /// false once a clip that doesn't loop has ended.
        /// </summary>
        public void Play()
        {
            isPlaying = true;
        }

        /// <summary>
        /// Plays nothing in this stub, unlike Unity, where the clip sounds once over whatever else
        /// the source plays.
        /// </summary>
        public void PlayOneShot(AudioClip oneShot)
        {
        }
    }

    public class CanvasGroup : Component
    {
        public float alpha = 1;
    }

    public class Rigidbody2D : Component
    {
        public Vector2 velocity;
        public float gravityScale = 1;

        public Vector2 position
        {
            get { return transform.position; }
            set { transform.position = value; }
        }

        /// <summary>
        /// This stub adds the force straight to velocity, unlike Unity, where the default force
        /// mode applies it over the physics step, scaled by mass.
        /// </summary>
        public void AddForce(Vector2 force)
        {
            velocity += force;
        }
    }

    public class Collider2D : Behaviour
    {
        public bool isTrigger;
    }

    public class BoxCollider2D : Collider2D
    {
    }

    public class CircleCollider2D : Collider2D
    {
    }

    // What a host hands to OnCollisionEnter2D: the other object of the contact.
    public class Collision2D
    {
        public Collision2D(GameObject gameObject)
        {
            this.gameObject = gameObject;
        }

        public GameObject gameObject { get; private set; }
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
        public Sprite overrideSprite;
        public float fillAmount = 1;

        // Blank art has no size of its own.
        public void SetNativeSize()
        {
        }
    }

    public class Text : Graphic
    {
        public string text = "";
    }
}

namespace UnityEngine.EventSystems
{
    public class PointerEventData
    {
        public Vector2 position;
        public Vector2 delta;
    }

    public interface IPointerDownHandler
    {
        void OnPointerDown(PointerEventData eventData);
    }

    public interface IPointerUpHandler
    {
        void OnPointerUp(PointerEventData eventData);
    }

    public interface IBeginDragHandler
    {
        void OnBeginDrag(PointerEventData eventData);
    }

    public interface IDragHandler
    {
        void OnDrag(PointerEventData eventData);
    }

    public interface IEndDragHandler
    {
        void OnEndDrag(PointerEventData eventData);
    }
}

namespace UnityEngine.Events
{
    public delegate void UnityAction();

    public class UnityEvent
    {
        readonly List<UnityAction> listeners = new List<UnityAction>();
        readonly List<KeyValuePair<Object, string>> persistent = new List<KeyValuePair<Object, string>>();

        public void AddListener(UnityAction call)
        {
            listeners.Add(call);
        }

        // Host API: the editor's wiring of a public method of an object in the same prefab; copies follow the copy.
        public void AddPersistentListener(Object target, string methodName)
        {
            persistent.Add(new KeyValuePair<Object, string>(target, methodName));
        }

        public void Invoke()
        {
            foreach (var call in persistent.ToArray())
            {
                if (call.Key)
                    Host.Call(call.Key, call.Value);
            }
            foreach (var call in listeners.ToArray())
                call();
        }

        internal UnityEvent Copy(Func<Object, Object> map)
        {
            var copy = new UnityEvent();
            foreach (var call in persistent)
                copy.persistent.Add(new KeyValuePair<Object, string>(map(call.Key), call.Value));
            return copy;
        }
    }
}
