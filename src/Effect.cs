using UnityEngine;

/// <summary>
/// A visual effect. With a positive DestoryTime it removes itself that many seconds after it
/// starts, fading out on the way when IsOpenAlphaChange is on; with 0 it stays until removed.
/// </summary>
public class Effect : MonoBehaviour
{
    public float DestoryTime = 0f;          //销毁时间(秒)
    public bool IsOpenAlphaChange = true;   //是否渐隐

    private float m_LiveTime = 0f;
    private Color m_Color = Color.white;

    /// <summary>
    /// Tints every sprite of the effect.
    /// </summary>
    public Color NewColor
    {
        get { return m_Color; }
        set
        {
            m_Color = value;
            SpriteRenderer[] renders = GetComponentsInChildren<SpriteRenderer>();
            for (int i = 0; i < renders.Length; i++)
            {
                renders[i].color = value;
            }
        }
    }

    /// <summary>
    /// Draws every sprite of the effect on the named sorting layer.
    /// </summary>
    public string SortingLayerName
    {
        set
        {
            SpriteRenderer[] renders = GetComponentsInChildren<SpriteRenderer>();
            for (int i = 0; i < renders.Length; i++)
            {
                renders[i].sortingLayerName = value;
            }
        }
    }

    void Update()
    {
        if (DestoryTime <= 0f) return;
        m_LiveTime += Time.deltaTime;
        if (m_LiveTime >= DestoryTime)
        {
            Destroy(gameObject);
            return;
        }
        if (IsOpenAlphaChange)
        {
            SpriteRenderer[] renders = GetComponentsInChildren<SpriteRenderer>();
            for (int i = 0; i < renders.Length; i++)
            {
                Color color = renders[i].color;
                color.a = 1f - m_LiveTime / DestoryTime;
                renders[i].color = color;
            }
        }
    }
}
