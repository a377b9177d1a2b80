// Stands in for the editor's scene and the player's input: builds the root canvas, and carries out the commands a
// player types (button presses, touches, contacts, waits). The tests run the game through it too.
using System;
using System.Collections.Generic;
using System.Linq;
using System.Reflection;
using System.Text;
using UnityEngine;
using UnityEngine.EventSystems;
using UnityEngine.UI;

public static class Scene
{
    static Vector2 touchPosition;
    static string shownMessage;

    // A fresh scene: the root canvas with MyCanvas and SoundManager, run until the main menu is open.
    public static GameObject Start()
    {
        Prefabs.Register();
        Host.Clear();
        var canvas = new GameObject("Canvas");
        canvas.transform.localScale = Vector3.one * 0.01f;
        var guard = new GameObject("ProtectImage");
        guard.transform.SetParent(canvas.transform, false);
        guard.SetActive(false);
        guard.AddComponent<ProtectImage>().image = guard.AddComponent<Image>();
        guard.SetActive(true);
        canvas.AddComponent<MyCanvas>();
        canvas.AddComponent<SoundManager>();
        Host.Run(0.2f);
        return canvas;
    }

    public static BaseView CurrentView
    {
        get { return MyCanvas.Main.CurrentView; }
    }

    // The current view's name and the texts shown in it, one "object: text" line each.
    public static string Describe()
    {
        var view = CurrentView;
        var sb = new StringBuilder("[" + (view == null ? "" : view.name) + "]\n");
        if (view != null)
        {
            foreach (var text in view.GetComponentsInChildren<Text>())
            {
                var parent = text.transform.parent;
                if (text.enabled && text.text != "")
                    sb.Append("  " + (parent == view.transform ? "" : parent.name + "/") + text.name + ": " + text.text + "\n");
            }
        }
        if (TJSDK.LastMessage != shownMessage)
        {
            shownMessage = TJSDK.LastMessage;
            sb.Append("  message: " + shownMessage + "\n");
        }
        return sb.ToString();
    }

    // One command line: NAME or OBJECT/NAME, touch X Y, release, hit A B, leave A B, key KEY, wait S.
    public static void Command(string line)
    {
        var words = line.Split(' ', StringSplitOptions.RemoveEmptyEntries);
        switch (words[0])
        {
            case "wait":
                Host.Run(float.Parse(words[1]));
                break;
            case "touch":
                Touch(new Vector2(float.Parse(words[1]), float.Parse(words[2])));
                break;
            case "release":
                Release();
                break;
            case "hit":
            case "leave":
                var others = Colliders(words[2]);
                foreach (var collider in Colliders(words[1]))
                {
                    foreach (var other in others)
                        Contact(collider.gameObject, other.gameObject, words[0] == "hit");
                }
                Host.Run(0.4f);
                break;
            case "key":
                Input.PressKey((KeyCode)Enum.Parse(typeof(KeyCode), words[1]));
                Host.Frame();
                break;
            default:
                Press(words[0]);
                break;
        }
    }

    // A button press: the public method NAME, with no arguments, of a component in the current view, on the object
    // named OBJECT if given. The press is followed by 0.4 s of play, time for a screen's fade.
    public static void Press(string button)
    {
        var parts = button.Split('/');
        string method = parts[parts.Length - 1];
        foreach (var component in CurrentView.GetComponentsInChildren<MonoBehaviour>())
        {
            if (parts.Length > 1 && component.name != parts[0])
                continue;
            var m = component.GetType().GetMethod(method, BindingFlags.Public | BindingFlags.Instance, Type.EmptyTypes);
            if (m != null && m.ReturnType == typeof(void))
            {
                m.Invoke(component, null);
                Host.Run(0.4f);
                return;
            }
        }
        throw new ArgumentException("no button " + button + " in " + CurrentView.name);
    }

    // Presses the screen at a point in pixels (origin bottom left) and holds; a touch while held drags to the point.
    public static void Touch(Vector2 position)
    {
        var data = new PointerEventData { position = position, delta = position - touchPosition };
        bool held = Input.GetMouseButton(0);
        touchPosition = position;
        Input.Touch(position);
        if (held)
            Each<IDragHandler>(h => h.OnDrag(data));
        else
        {
            Each<IPointerDownHandler>(h => h.OnPointerDown(data));
            Each<IBeginDragHandler>(h => h.OnBeginDrag(data));
        }
        PlayFixedStep();
    }

    public static void Release()
    {
        var data = new PointerEventData { position = touchPosition };
        Each<IPointerUpHandler>(h => h.OnPointerUp(data));
        Each<IEndDragHandler>(h => h.OnEndDrag(data));
        Input.Release();
        PlayFixedStep();
    }

    // Frames until a fixed step has seen the input; a paused game (timeScale 0) has none.
    static void PlayFixedStep()
    {
        float seen = Time.fixedTime;
        Host.Frame();
        while (Time.fixedTime == seen && Time.timeScale > 0)
            Host.Frame();
    }

    // The enabled colliders of the current view's active objects named so; a name ending in * takes every name that
    // begins with the rest.
    static List<Collider2D> Colliders(string name)
    {
        var found = CurrentView.GetComponentsInChildren<Collider2D>().Where(c => c.enabled && (name.EndsWith("*")
            ? c.name.StartsWith(name.TrimEnd('*')) : c.name == name)).ToList();
        if (found.Count == 0)
            throw new ArgumentException("no object " + name + " in " + CurrentView.name);
        return name.EndsWith("*") ? found : found.GetRange(0, 1);
    }

    // A contact as the engine reports it, to both sides: a trigger's enter or exit where either collider is a trigger,
    // else a collision's enter.
    public static void Contact(GameObject a, GameObject b, bool enter = true)
    {
        var colliderA = a.GetComponent<Collider2D>();
        var colliderB = b.GetComponent<Collider2D>();
        if (colliderA.isTrigger || colliderB.isTrigger)
        {
            string message = enter ? "OnTriggerEnter2D" : "OnTriggerExit2D";
            a.SendMessage(message, colliderB);
            b.SendMessage(message, colliderA);
        }
        else if (enter)
        {
            a.SendMessage("OnCollisionEnter2D", new Collision2D(b));
            b.SendMessage("OnCollisionEnter2D", new Collision2D(a));
        }
    }

    static void Each<T>(Action<T> handle)
    {
        // as Unity's event system, only enabled components get the event
        foreach (var handler in CurrentView.GetComponentsInChildren<T>())
        {
            if (((Behaviour)(object)handler).enabled)
                handle(handler);
        }
    }
}
