// Stands in for NGUI's UIWidget: the visual base of labels and sprites; a plain field holder here.
using UnityEngine;

public class UIWidget : MonoBehaviour
{
    public Color color = Color.white;
    public int width = 100;
    public int height = 100;

    public float alpha
    {
        get { return color.a; }
        set { Color c = color; c.a = value; color = c; }
    }

    /// <summary>The nearest widget above this one.</summary>
    public UIWidget parent
    {
        get { return NGUITools.FindInParents<UIWidget>(transform.parent); }
    }

    /// <summary>Nothing is drawn, so there is no pixel size to match.</summary>
    public virtual void MakePixelPerfect() { }
}
