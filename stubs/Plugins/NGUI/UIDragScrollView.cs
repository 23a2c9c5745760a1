// Stands in for NGUI's UIDragScrollView: names the scroll view that drags on this object would move.
using UnityEngine;

public class UIDragScrollView : MonoBehaviour
{
    public UIScrollView scrollView;
}
