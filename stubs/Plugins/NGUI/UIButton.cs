// Stands in for NGUI's UIButton: runs its onClick delegates when clicked, unless disabled.
using System.Collections.Generic;
using UnityEngine;

public class UIButton : MonoBehaviour
{
    /// <summary>The button whose onClick delegates are running.</summary>
    public static UIButton current;

    public List<EventDelegate> onClick = new List<EventDelegate>();
    /// <summary>A disabled button ignores clicks.</summary>
    public bool isEnabled = true;
    public Color defaultColor = Color.white;

    /// <summary>Sent by the host's click.</summary>
    void OnClick()
    {
        if (!enabled || !isEnabled) return;
        UIButton before = current;
        current = this;
        EventDelegate.Execute(onClick);
        current = before;
    }
}
