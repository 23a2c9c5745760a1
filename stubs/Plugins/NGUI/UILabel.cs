// Stands in for NGUI's UILabel: holds the text it would draw.
using UnityEngine;

public class UILabel : UIWidget
{
    public string text = "";
    public Color effectColor = Color.black;
}
