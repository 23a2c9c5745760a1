// Stands in for NGUI's UIScrollView: the moving panel whose content UICenterOnChild centres (no dragging here).
using UnityEngine;

public class UIScrollView : MonoBehaviour
{
    public enum Movement { Horizontal, Vertical, Unrestricted }

    public delegate void OnDragNotification();

    public Movement movement = Movement.Horizontal;
    /// <summary>Would run when a drag ends; the host never drags.</summary>
    public OnDragNotification onDragFinished;

    Vector3 m_Origin;

    /// <summary>The local position the view had at start; its centre stays there.</summary>
    internal Vector3 origin { get { return m_Origin; } }

    void Awake()
    {
        m_Origin = transform.localPosition;
    }
}
