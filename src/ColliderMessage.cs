/*
 * Sits on a collider's object and forwards its physics message to the handler wired in onMessage.
 * The handler reads what arrived from the static fields.
 */
using UnityEngine;
using UnityEngine.Events;

public class ColliderMessage : MonoBehaviour
{
    public enum MessageType
    {
        TriggerEnter2D,
        TriggerExit2D,
        CollisionEnter2D,
    }

    public static Collider2D TriggerCollider2D;
    public static Collision2D TriggerCollision2D;
    public static MessageType messageType;

    public UnityEvent onMessage = new UnityEvent();

    void OnTriggerEnter2D(Collider2D other)
    {
        TriggerCollider2D = other;
        messageType = MessageType.TriggerEnter2D;
        onMessage.Invoke();
    }

    void OnTriggerExit2D(Collider2D other)
    {
        TriggerCollider2D = other;
        messageType = MessageType.TriggerExit2D;
        onMessage.Invoke();
    }

    void OnCollisionEnter2D(Collision2D collision)
    {
        TriggerCollision2D = collision;
        messageType = MessageType.CollisionEnter2D;
        onMessage.Invoke();
    }
}
