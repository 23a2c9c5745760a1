using UnityEngine;

/// <summary>
/// A cloud drifting over the fight, to the right (or down with m_IsScrollY) at m_ScrollSpeed a
/// second. It wraps round inside a box of m_SplitLenX screen widths by m_SplitLenY screen
/// heights centred on the screen.
/// </summary>
public class Cloud : SpriteObject
{
    public float m_ScrollSpeed = 20f;   //移动速度(每秒)
    public bool m_IsScrollY = false;    //是否纵向移动
    public float m_SplitLenX = 2f;      //循环区域宽(屏)
    public float m_SplitLenY = 2f;      //循环区域高(屏)

    // e.g. "Prefabs/Scene/Cloud0101"
    public Cloud(ushort id, Point pos)
    {
        m_ID = id;
        m_Name = "Cloud";
        m_BelongLayer = LayerType.MIDDLE_SCENE_LAYER;
        string path = string.Format("{0}{1}{2:D4}", Scene.PER_DIR, m_Name, id);
        DisplayObject = Object.Instantiate(Resources.Load(path, typeof(GameObject))) as GameObject;
        SetScreenPoint(pos);
    }

    public override void Update()
    {
        base.Update();
        if (m_DisplayObject == null) return;

        Transform trans = m_DisplayObject.transform;
        Vector3 pos = trans.localPosition;
        float move = m_ScrollSpeed * Time.deltaTime;
        if (m_IsScrollY)
        {
            pos.y = Wrap(pos.y - move, m_SplitLenY * ConstPreference.GAME_SCREEN_HEIGHT);
        }
        else
        {
            pos.x = Wrap(pos.x + move, m_SplitLenX * ConstPreference.GAME_SCREEN_WIDTH);
        }
        trans.localPosition = pos;
    }

    //把坐标限制在[-len/2, len/2)
    private float Wrap(float value, float len)
    {
        if (len <= 0f) return value;
        float half = len * 0.5f;
        while (value >= half) value -= len;
        while (value < -half) value += len;
        return value;
    }
}
