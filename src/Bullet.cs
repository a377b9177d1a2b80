/*
 * A bullet that flies up at 10 units a second and destroys itself on its first collision or after
 * 3 seconds.
 */
using UnityEngine;

public class Bullet : MonoBehaviour
{
    public int DamageValue
    {
        get { return 1; }
    }

    void Start()
    {
        GetComponent<Rigidbody2D>().velocity = Vector2.up * 10;
        Destroy(gameObject, 3);//飞出屏幕的子弹
    }

    void OnCollisionEnter2D(Collision2D collision)
    {
        Destroy(gameObject);
    }
}
