/*
 * Moves the player's craft each frame from a touch drag or the W/A/S/D keys, and eases a shared
 * velocity in Global.MainPlayerMgr.CurHeroSpeed. Update reads the input: for touch it turns the
 * first finger's screen point into a world point and keeps the grip offset, and LateUpdate then
 * places the craft under the finger and clamps it to the hero borders. Keys translate the craft at
 * m_Speed units per second until it reaches half the screen size less the role size. ChangeSpeed
 * lerps the shared velocity toward a target by the frame time on each call. An iTween completion
 * is passed on to MoveComplete subscribers.
 */
using UnityEngine;

/// <summary>
/// 主角控制器
/// </summary>
public class MainPlayerController : MonoBehaviour
{

    /// <summary>
    /// World-space offset from the craft's centre to the finger, taken at Began and Stationary, so
    /// that a drag keeps the same grip instead of snapping the centre under the finger.
    /// </summary>
    private Vector3 deltaPosition;
    /// <summary>
    /// Frame time set at the top of Update, also used as the Lerp fraction in ChangeSpeed: with
    /// delta 0.02 each call moves the velocity 2% of the way to its target.
    /// </summary>
    float delta;

    private int m_Hp = 100;
    /// <summary>
    /// 主角移动速度
    /// </summary>
    private float m_Speed = 350;
    private Vector2 touchdeltaPos= Vector2.zero;
    /// <summary>
    /// Starts false and is not changed in this class, so Update uses Time.deltaTime.
    /// </summary>
    private bool m_IgnoreTimeScale = false;

    int m_Frame = 0;

    /// <summary>
    /// Cached in Awake so the per-frame code does not fetch transform again.
    /// </summary>
    Transform m_Trans = null;

    void Awake()
    {
        m_Trans = transform;
    }

    public delegate void ItweenHandler();

    public event ItweenHandler MoveComplete;

    /// <summary>
    /// Itween完成回调
    /// </summary>
    public void OnItweenComplete()
    {
        // Invoking an event with no subscribers would throw, hence the null check.
        if (null != MoveComplete)
        {
            MoveComplete.Invoke();
        }
    }

    void OnDestory()
    {
        CancelInvoke();
    }

    Vector3 m_CurPos = Vector3.zero;

    void MoveLeft()
    {
        // The check runs before the step, so the craft can pass the limit by at most one frame's
        // step. For example, with a width of 640 and a role width of 100 the left limit is x =
        // -270.
        if (m_Trans.position.x < - (ConstPreference.GAME_SCREEN_WIDTH - ConstPreference.ROLE_WIDTH) / 2)
            return;
        m_Trans.Translate(Vector3.left * Time.deltaTime * m_Speed);
        ChangeSpeed(1, -m_Speed, 0);
    }

    void MoveRight()
    {
        if (m_Trans.position.x > (ConstPreference.GAME_SCREEN_WIDTH - ConstPreference.ROLE_WIDTH) / 2)
            return;
        m_Trans.Translate(Vector3.right * Time.deltaTime * m_Speed );
        ChangeSpeed(1, m_Speed, 0);
    }

    void MoveDown()
    {
        if (m_Trans.position.y < -(ConstPreference.GAME_SCREEN_HEIGHT - ConstPreference.ROLE_HEIGHT) / 2)
            return;
        m_Trans.Translate(Vector3.down * Time.deltaTime * m_Speed);
        ChangeSpeed(1, 0, -m_Speed);
    }

    void MoveUp()
    {
        if (m_Trans.position.y > (ConstPreference.GAME_SCREEN_HEIGHT - ConstPreference.ROLE_HEIGHT) / 2)
            return;
        m_Trans.Translate(Vector3.up * Time.deltaTime * m_Speed);
        ChangeSpeed(1, 0, m_Speed);
    }

    /// <summary>
    /// Type picks the target: 0 eases toward zero, 1 toward (speedX, speedY), -1 zeroes only x, -2
    /// zeroes only y, and any other value does nothing. For example, current (0,0), target (350,0)
    /// and delta 0.02 give (7,0).
    /// </summary>
    private void ChangeSpeed(int type = 0, float speedX = 0f, float speedY = 0f) {
        Vector2 curSpeed = Global.MainPlayerMgr.CurHeroSpeed;
        if (type==0) {            
            Global.MainPlayerMgr.CurHeroSpeed = Vector2.Lerp(curSpeed, Vector2.zero, delta);
        } else if (type==1) {
            Global.MainPlayerMgr.CurHeroSpeed = Vector2.Lerp(curSpeed, new Vector2(speedX, speedY), delta);
        }
        else if (type == -1)
        {
            Global.MainPlayerMgr.CurHeroSpeed = Vector2.Lerp(curSpeed, new Vector2(0, curSpeed.y), delta);
        }
        else if (type == -2)
        {
            Global.MainPlayerMgr.CurHeroSpeed = Vector2.Lerp(curSpeed, new Vector2(curSpeed.x, 0), delta);
        }
    }

    void Update()
    {
        // RealTime.deltaTime is used only when time scale is to be ignored.
        delta = m_IgnoreTimeScale ? RealTime.deltaTime : Time.deltaTime;
        // Skill state is updated before the pause and lock check, so it still advances while
        // movement is blocked.
        Global.MainPlayerMgr.CurHero.updateSkillState();
        if (Global.CurState == GameState.GamePause || Global.CharacterMgr.IsPlotLock || !Global.MainPlayerMgr.CurHero.MoveEnable) return;

        if (Input.touchCount>0)
        {
            Touch touch = Input.GetTouch(0);//获取第0手指在屏幕的状态
            // The craft's own z is passed as the depth, so the world point lies in the craft's
            // plane.
            m_CurPos = Camera.main.ScreenToWorldPoint(new Vector3(touch.position.x, touch.position.y, m_Trans.position.z));
            switch (touch.phase)
            {
                case TouchPhase.Began://首次接触屏幕：记录触摸点到物体中心上的偏移量  
                    deltaPosition = m_CurPos - m_Trans.position;
                    break;
                case TouchPhase.Moved:
                    break;
                case TouchPhase.Stationary:
                    deltaPosition = m_CurPos - m_Trans.position;
                    break;
                case TouchPhase.Ended:
                    break;
            }
            // Touch deltaPosition is the finger's pixel movement since the last frame. Its x sign
            // picks the horizontal target while the current y is passed through unchanged, and the
            // y check below then does the same for the vertical axis.
            touchdeltaPos = touch.deltaPosition;
            if (touchdeltaPos.x > 0) {
                ChangeSpeed(1, m_Speed, Global.MainPlayerMgr.CurHeroSpeed.y);
            } else if (touchdeltaPos.x < 0) {
                ChangeSpeed(1, -m_Speed, Global.MainPlayerMgr.CurHeroSpeed.y);
            } else {
                ChangeSpeed(-1, 0, 0);
            }

            if (touchdeltaPos.y > 0)
            {
                ChangeSpeed(1, Global.MainPlayerMgr.CurHeroSpeed.x, m_Speed);
            }
            else if (touchdeltaPos.y < 0)
            {
                ChangeSpeed(1, Global.MainPlayerMgr.CurHeroSpeed.x, -m_Speed);
            }
            else
            {
                ChangeSpeed(-2, 0, 0);
            }
        }
        else
        {
            ChangeSpeed(0, 0, 0);
        }

        // These key checks run even while a touch is active, so a touch with no key held ends this
        // frame with an ease toward zero at the line below.
        if (Input.anyKey)
        {
            if (Input.GetKey("a"))
            {
                MoveLeft();
            }

            if (Input.GetKey("d"))
            {
                MoveRight();
            }

            if (Input.GetKey("w"))
            {
                MoveUp();
            }

            if (Input.GetKey("s"))
            {
                MoveDown();
            }
        }
        else
        {
            ChangeSpeed(0, 0, 0);
        }
    }

    /// <summary>
    /// Runs after Update, so m_CurPos holds this frame's finger point. The same pause, plot-lock
    /// and MoveEnable gate as in Update applies.
    /// </summary>
    void LateUpdate()
    {
        if (Global.CurState == GameState.GamePause || Global.CharacterMgr.IsPlotLock || !Global.MainPlayerMgr.CurHero.MoveEnable) return;
        if (Input.touchCount > 0)
        {
            m_Trans.position = m_CurPos - deltaPosition;
            CheckBorder();
        }
    }

    /// <summary>
    /// Each axis is clamped on its own, so a corner overshoot is corrected on both axes in one
    /// call.
    /// </summary>
    private void CheckBorder()
    {
        if (m_Trans.position.x < ConstPreference.HERO_LEFT_BORDER)
        {
            m_Trans.position = new Vector3(ConstPreference.HERO_LEFT_BORDER, m_Trans.position.y, m_Trans.position.z);
        }
        if (m_Trans.position.x > ConstPreference.HERO_RIGHT_BORDER)
        {
            m_Trans.position = new Vector3(ConstPreference.HERO_RIGHT_BORDER, m_Trans.position.y, m_Trans.position.z);
        }
        if (m_Trans.position.y >= ConstPreference.HERO_TOP_BORDER)
        {
          m_Trans.position = new Vector3(m_Trans.position.x, ConstPreference.HERO_TOP_BORDER, m_Trans.position.z);
        }
        if (m_Trans.position.y <= ConstPreference.HERO_DOWN_BORDER)
        {
            m_Trans.position = new Vector3(m_Trans.position.x, ConstPreference.HERO_DOWN_BORDER, m_Trans.position.z);
        }
    }
}
