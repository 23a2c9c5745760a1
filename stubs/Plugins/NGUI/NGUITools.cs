// Stands in for NGUI's NGUITools helpers (only those the scripts call).
using UnityEngine;

public static class NGUITools
{
    /// <summary>The first T on the transform or one of its parents.</summary>
    public static T FindInParents<T>(Transform trans) where T : Component
    {
        for (Transform t = trans; t != null; t = t.parent)
        {
            T comp = t.GetComponent<T>();
            if (comp != null) return comp;
        }
        return null;
    }
}
