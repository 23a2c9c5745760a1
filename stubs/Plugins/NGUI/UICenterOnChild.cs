// Stands in for NGUI's UICenterOnChild: moves the scroll view above it so a chosen child sits at the view's centre (at once, no spring).
using UnityEngine;

public class UICenterOnChild : MonoBehaviour
{
    GameObject m_CenteredObject;

    public GameObject centeredObject { get { return m_CenteredObject; } }

    public void CenterOn(Transform target)
    {
        UIScrollView sv = NGUITools.FindInParents<UIScrollView>(transform);
        if (target == null || sv == null)
        {
            m_CenteredObject = null;
            return;
        }
        m_CenteredObject = target.gameObject;
        Transform panel = sv.transform;
        // Target position in the scroll view's own space.
        Vector3 p = target.localPosition;
        for (Transform t = target.parent; t != null && t != panel; t = t.parent)
        {
            Vector3 s = t.localScale;
            p = new Vector3(p.x * s.x, p.y * s.y, p.z * s.z) + t.localPosition;
        }
        Vector3 pos = sv.origin - p;
        if (sv.movement == UIScrollView.Movement.Horizontal) pos.y = panel.localPosition.y;
        if (sv.movement == UIScrollView.Movement.Vertical) pos.x = panel.localPosition.x;
        pos.z = panel.localPosition.z;
        panel.localPosition = pos;
    }
}
