using UnityEngine;

/// <summary>
/// The fight's background, scrolling down without end. Its prefab holds the art for one
/// screen height twice, one above the other, so moving it down by up to a screen height and
/// jumping back looks endless.
/// </summary>
public class Scene : SpriteObject
{
    public static string PER_DIR = "Prefabs/Scene/";

    protected float m_ScrollSpeed;          //滚动速度(每秒)
    protected float m_ScrollOffset = 0f;    //已滚动距离

    public Scene(ushort id, float scrollSpeed) : this(id, scrollSpeed, "Scene", LayerType.FARER_SCENE_LAYER)
    {
    }

    protected Scene(ushort id, float scrollSpeed, string name, LayerType layer)
    {
        m_Name = name;
        m_BelongLayer = layer;
        m_ScrollSpeed = scrollSpeed;
        CreateDisplayObject(id);
    }

    public float ScrollSpeed
    {
        get { return m_ScrollSpeed; }
        set { m_ScrollSpeed = value; }
    }

    //创建显示对象, e.g. "Prefabs/Scene/Scene0001"
    protected void CreateDisplayObject(ushort id)
    {
        m_ID = id;
        string path = string.Format("{0}{1}{2:D4}", PER_DIR, m_Name, id);
        DisplayObject = Object.Instantiate(Resources.Load(path, typeof(GameObject))) as GameObject;
    }

    /// <summary>
    /// Shows another background in the same place.
    /// </summary>
    public void ChangeScene(ushort id)
    {
        Transform parent = null;
        if (m_DisplayObject != null)
        {
            parent = m_DisplayObject.transform.parent;
            Object.Destroy(m_DisplayObject);
        }
        CreateDisplayObject(id);
        if (parent != null)
        {
            m_DisplayObject.transform.parent = parent;
        }
        UpdateScroll(0f);
    }

    public override void Update()
    {
        base.Update();
        UpdateScroll(Time.deltaTime);
    }

    protected void UpdateScroll(float delta)
    {
        if (m_DisplayObject == null) return;
        float height = ConstPreference.GAME_SCREEN_HEIGHT;
        m_ScrollOffset = (m_ScrollOffset + m_ScrollSpeed * delta) % height;
        Transform trans = m_DisplayObject.transform;
        trans.localPosition = new Vector3(0f, -m_ScrollOffset, trans.localPosition.z);
    }
}
