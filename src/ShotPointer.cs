/*
 * Fills its image by the value, clamped, so 1.5 fills it fully.
 */
using UnityEngine;
using UnityEngine.UI;

public class ShotPointer : MonoBehaviour
{
    public Image image;

    // the aim's strength, 0 to 1
    public void Set(float v)
    {
        image.fillAmount = Mathf.Clamp01(v);
    }
}
