/*
 * Component exposing a 2D rigidbody and a colour image as public fields.
 */
using UnityEngine;
using UnityEngine.UI;
public class TempBall : MonoBehaviour
{
    public Rigidbody2D rb2D;
    public Image colorImage;
    void Awake()
    {
    }

    void Start()
    {
    }

    void Update()
    {

    }
}
