// Stands in for the editor's scene and the player's input: builds the root canvas, and carries out the commands a
// player types (button presses, touches, waits). The tests run the game through it too.
using System;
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

    // One command line: NAME or OBJECT/NAME, touch X Y, release, key KEY, wait S.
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
        Host.Frame();
    }

    public static void Release()
    {
        var data = new PointerEventData { position = touchPosition };
        Each<IPointerUpHandler>(h => h.OnPointerUp(data));
        Each<IEndDragHandler>(h => h.OnEndDrag(data));
        Input.Release();
        Host.Frame();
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
