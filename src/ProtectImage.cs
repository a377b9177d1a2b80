/*
 * A counted guard: while Add calls outnumber Sub calls, a full-screen image lies over the screens
 * and stops touches. The state is static because MyCanvas.Awake may call Add before this Awake runs.
 */
using UnityEngine;
using UnityEngine.UI;

public class ProtectImage : MonoBehaviour
{
    public static ProtectImage Instance;
    public Image image;

    static int count;
    static bool dim;

    void Awake()
    {
        Instance = this;
        Apply();
    }

    // visible: true dims the screens under the guard, false keeps the guard transparent
    public static void Add(bool visible)
    {
        count++;
        dim = visible;
        if (Instance != null)
        {
            Instance.Apply();
        }
    }

    public static void Sub()
    {
        count--;
        if (Instance != null)
        {
            Instance.Apply();
        }
    }

    void Apply()
    {
        image.color = dim ? new Color(0, 0, 0, 0.5f) : Color.clear;
        image.enabled = count > 0;
    }
}
