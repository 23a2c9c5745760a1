using UnityEngine;

/// <summary>
/// Sits on a display object and passes the engine's trigger messages and iTween's move-complete
/// message on to the SpriteObject that subscribed.
/// </summary>
public class EventDispatcher : MonoBehaviour
{
    public delegate void TriggerHandler(Collider2D c);
    public delegate void MoveCompleteHandler();

    public event TriggerHandler TriggerEnter;
    public event TriggerHandler TriggerExit;
    public event MoveCompleteHandler MoveComplete;

    void OnTriggerEnter2D(Collider2D other)
    {
        if (TriggerEnter != null)
        {
            TriggerEnter(other);
        }
    }

    void OnTriggerExit2D(Collider2D other)
    {
        if (TriggerExit != null)
        {
            TriggerExit(other);
        }
    }

    //iTween oncomplete
    void OnItweenComplete()
    {
        if (MoveComplete != null)
        {
            MoveComplete();
        }
    }
}
