using UnityEngine;

/// <summary>
/// Base of every object of the fight scene: a display object with a screen position, a move
/// speed and an acceleration (per second) turned by a move direction, and a target to follow.
/// Screen coordinates are world x and y, the screen's centre being the origin.
/// </summary>
public class SpriteObject
{
    #region 变量
    protected ushort m_ID;
    protected string m_Name;
    protected SpriteType m_Type;
    protected LayerType m_BelongLayer = LayerType.NULL_LAYER;

    protected GameObject m_DisplayObject;            //显示对象
    protected Transform m_Trans;                     //显示对象的Transform
    protected bool m_IsLive = true;
    protected bool m_IgnoreTimeScale = false;        //true: moves on real time

    protected Point m_ScreenPos = new Point(0, 0);   //屏幕坐标
    protected Point m_WH = new Point(0, 0);          //宽高, from the collider box
    protected Point m_MoveSpeed = new Point(0, 0);   //移动速度
    protected Point m_AcceSpeed = new Point(0, 0);   //加速度
    protected float m_MoveDirect = 0f;               //移动方向(度), turns the speed
    protected float m_Size = 1f;
    protected bool m_IsMoveEnable = true;

    protected bool m_RotateSelf = false;             //是否自转
    protected float m_RotateSelfSpeed = 0f;          //自转速度

    protected GameObject m_FollowTarget;             //追踪目标
    protected bool m_IsAlwaysFollowing = false;      //每帧转向目标
    protected bool m_IsTurnToTarget = false;         //设定目标时转向目标
    protected bool m_IsMove2Target = false;          //朝向主角移动

    protected bool m_IsInScreen = false;             //已进入屏幕
    private GameObject m_WHObject;                   //m_WH所属的显示对象
    #endregion

    public SpriteObject()
    {
    }

    #region 属性
    public ushort ID
    {
        get { return m_ID; }
    }

    public SpriteType SpriteType
    {
        get { return m_Type; }
        set { m_Type = value; }
    }

    public GameObject DisplayObject
    {
        get { return m_DisplayObject; }
        set
        {
            m_DisplayObject = value;
            m_Trans = (value != null) ? value.transform : null;
        }
    }

    public bool IsLive
    {
        get { return m_IsLive; }
        set { m_IsLive = value; }
    }

    /// <summary>
    /// The position read from the display object. Setting it moves the display object; without
    /// one only the value is kept.
    /// </summary>
    public Point ScreenPos
    {
        get
        {
            if (m_DisplayObject != null)
            {
                Vector3 pos = m_DisplayObject.transform.position;
                m_ScreenPos = new Point(pos.x, pos.y);
            }
            return m_ScreenPos;
        }
        set { SetScreenPoint(value); }
    }

    public Point MoveSpeed
    {
        get { return m_MoveSpeed; }
        set { m_MoveSpeed = new Point(value.x, value.y); }
    }

    public Point AcceSpeed
    {
        get { return m_AcceSpeed; }
        set { m_AcceSpeed = new Point(value.x, value.y); }
    }

    /// <summary>
    /// Move direction in degrees; the display object is turned to it.
    /// </summary>
    public float MoveDirect
    {
        get { return m_MoveDirect; }
        set
        {
            m_MoveDirect = value;
            if (m_DisplayObject != null)
            {
                m_DisplayObject.transform.rotation = Quaternion.Euler(0, 0, value);
            }
        }
    }

    public float Size
    {
        get { return m_Size; }
        set
        {
            m_Size = value;
            if (m_DisplayObject != null)
            {
                m_DisplayObject.transform.localScale = new Vector3(value, value, 1f);
            }
        }
    }

    public bool MoveEnable
    {
        get { return m_IsMoveEnable; }
        set { m_IsMoveEnable = value; }
    }

    public bool IsMove2Target
    {
        get { return m_IsMove2Target; }
        set { m_IsMove2Target = value; }
    }

    public bool IsAlwaysFollowing
    {
        get { return m_IsAlwaysFollowing; }
        set { m_IsAlwaysFollowing = value; }
    }

    public bool IsAlwaysTurnToTarget
    {
        get { return m_IsTurnToTarget; }
        set { m_IsTurnToTarget = value; }
    }

    /// <summary>
    /// With IsAlwaysTurnToTarget the object turns to a new target at once.
    /// </summary>
    public GameObject FollowTarget
    {
        get { return m_FollowTarget; }
        set
        {
            m_FollowTarget = value;
            if (value != null && m_IsTurnToTarget)
            {
                TurnTo(value);
            }
        }
    }

    public bool ColliderEnable
    {
        get
        {
            if (m_DisplayObject == null) return false;
            BoxCollider2D box = m_DisplayObject.GetComponent<BoxCollider2D>();
            return box != null && box.enabled;
        }
        set
        {
            if (m_DisplayObject == null) return;
            BoxCollider2D box = m_DisplayObject.GetComponent<BoxCollider2D>();
            if (box != null)
            {
                box.enabled = value;
            }
        }
    }
    #endregion

    #region 位置与方向
    /// <summary>
    /// Places the display object at a screen (world) position, keeping its z.
    /// </summary>
    public void SetScreenPoint(Point point)
    {
        m_ScreenPos = new Point(point.x, point.y);
        if (m_DisplayObject == null) return;
        Transform trans = m_DisplayObject.transform;
        trans.position = new Vector3(point.x, point.y, trans.position.z);
    }

    /// <summary>
    /// Places the display object at a position inside its parent (its layer), keeping its z.
    /// </summary>
    public void SetLocalPoint(Point point)
    {
        if (m_DisplayObject == null)
        {
            m_ScreenPos = new Point(point.x, point.y);
            return;
        }
        Transform trans = m_DisplayObject.transform;
        trans.localPosition = new Vector3(point.x, point.y, trans.localPosition.z);
        m_ScreenPos = new Point(trans.position.x, trans.position.y);
    }

    /// <summary>
    /// The move direction that makes the current speed point at the target.
    /// </summary>
    public float GetTurnAngle(GameObject target)
    {
        if (target == null || m_DisplayObject == null) return m_MoveDirect;
        Vector3 from = m_DisplayObject.transform.position;
        Vector3 to = target.transform.position;
        if (to.x == from.x && to.y == from.y) return m_MoveDirect;
        double aim = System.Math.Atan2(to.y - from.y, to.x - from.x);
        // Without speed the object's front is up.
        double own = (m_MoveSpeed.x == 0 && m_MoveSpeed.y == 0) ? System.Math.PI * 0.5 : System.Math.Atan2(m_MoveSpeed.y, m_MoveSpeed.x);
        return (float)((aim - own) * 180.0 / System.Math.PI);
    }

    public void TurnTo(GameObject target)
    {
        if (target == null) return;
        MoveDirect = GetTurnAngle(target);
    }

    /// <summary>
    /// True when the object, with half its size, is wholly outside the game screen.
    /// </summary>
    public bool IsOutScreen()
    {
        return IsOutArea(0.5f);
    }

    private bool IsOutArea(float screens)
    {
        Point pos = ScreenPos;
        float halfW = ConstPreference.GAME_SCREEN_WIDTH * screens + m_WH.x * 0.5f;
        float halfH = ConstPreference.GAME_SCREEN_HEIGHT * screens + m_WH.y * 0.5f;
        return pos.x < -halfW || pos.x > halfW || pos.y < -halfH || pos.y > halfH;
    }
    #endregion

    #region 更新与销毁
    /// <summary>
    /// Moves the object by its speed. An object moving on its own dies when it leaves the
    /// screen after having been on it, or when it is a whole screen away.
    /// </summary>
    public virtual void Update()
    {
        if (m_DisplayObject == null) return;
        if (m_WHObject != m_DisplayObject)
        {
            m_WHObject = m_DisplayObject;
            m_Trans = m_DisplayObject.transform;
            BoxCollider2D box = m_DisplayObject.GetComponent<BoxCollider2D>();
            if (box != null)
            {
                m_WH = new Point(box.size.x * m_Trans.localScale.x, box.size.y * m_Trans.localScale.y);
            }
        }
        // Moves made by iTween or a controller are taken over.
        m_ScreenPos = new Point(m_Trans.position.x, m_Trans.position.y);

        if (!m_IsMoveEnable) return;
        float delta = m_IgnoreTimeScale ? RealTime.deltaTime : Time.deltaTime;

        if (m_IsAlwaysFollowing && m_FollowTarget != null && m_FollowTarget.activeInHierarchy)
        {
            MoveDirect = GetTurnAngle(m_FollowTarget);
        }

        m_MoveSpeed.x += m_AcceSpeed.x * delta;
        m_MoveSpeed.y += m_AcceSpeed.y * delta;
        if (m_MoveSpeed.x == 0 && m_MoveSpeed.y == 0) return;

        double rad = m_MoveDirect * System.Math.PI / 180.0;
        float cos = (float)System.Math.Cos(rad);
        float sin = (float)System.Math.Sin(rad);
        float vx = m_MoveSpeed.x * cos - m_MoveSpeed.y * sin;
        float vy = m_MoveSpeed.x * sin + m_MoveSpeed.y * cos;
        Vector3 pos = m_Trans.position;
        m_Trans.position = new Vector3(pos.x + vx * delta, pos.y + vy * delta, pos.z);
        m_ScreenPos = new Point(pos.x + vx * delta, pos.y + vy * delta);

        if (!IsOutScreen())
        {
            m_IsInScreen = true;
        }
        else if (m_IsInScreen || IsOutArea(1.5f))
        {
            m_IsLive = false;
        }
    }

    /// <summary>
    /// Marks the object dead and destroys its display object, hidden at once so that its
    /// scripts stop before the end of the frame.
    /// </summary>
    public virtual void DestoryObject()
    {
        m_IsLive = false;
        if (m_DisplayObject != null)
        {
            m_DisplayObject.SetActive(false);
            Object.Destroy(m_DisplayObject);
            m_DisplayObject = null;
            m_Trans = null;
        }
    }
    #endregion
}
