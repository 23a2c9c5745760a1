using UnityEngine;

/// <summary>
/// A GUI form as GUIManager keeps it: the form's display object on a UI layer.
/// </summary>
public class MGObject
{
    protected GameObject m_DisplayObject;

    public GameObject DisplayObject
    {
        get { return m_DisplayObject; }
        set { m_DisplayObject = value; }
    }
}
