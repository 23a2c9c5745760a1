// Stands in for NGUI's UIFont (bitmap font asset); art is absent, so it holds nothing.
using UnityEngine;

public class UIFont : MonoBehaviour
{
}
