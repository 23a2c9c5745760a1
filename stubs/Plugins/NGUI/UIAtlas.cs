// Stands in for NGUI's UIAtlas (sprite sheet asset); art is absent, so it holds nothing.
using UnityEngine;

public class UIAtlas : MonoBehaviour
{
}
