/*
 * Shows the revive prompt after a defeat, slides it in over a grey background and fills in the
 * scene's revive time. TimeCount drives a countdown sprite: each step restarts a one-second scale
 * tween and re-registers itself on that tween's finish event, so the steps chain until the counter
 * runs out. The panel then slides out and opens the result form. Paying to revive closes the
 * prompt instead. OnDisable resets the countdown, so each showing starts again from 5.
 */
using UnityEngine;

public class Tips_ReliveForm : MonoBehaviour {

    public UILabel Label_ReliveTime;
    private Transform m_Tran;
    private Transform m_bgTrans;
    private UISprite ui_TimeCount;
    private int m_TimeCount = 4;

    void Awake() 
    {
        m_Tran = transform;

        m_bgTrans = m_Tran.FindChild("bg");

        Transform ui_SpriteCounted = null;
        ui_SpriteCounted = m_Tran.FindChild("ui_TimeCount");
        if (ui_SpriteCounted != null)
        {
            ui_TimeCount = ui_SpriteCounted.GetComponent<UISprite>();
        }
    }

    void Start() 
    {
    }

    void OnEnable() 
    {
        // Camera shake is stopped first so the prompt does not open while the view is still
        // shaking.
        Global.CameraEffectMgr.StopShakeEffect();
        //UI动画 和 灰色阴影图片
        Global.GUIMgr.UIAddUDInEffect(gameObject, -800f, 0.3f, 0.1f, true, null);
        if (m_bgTrans != null)
        {
            m_bgTrans.gameObject.SetActive(true);
        }

        Label_ReliveTime.text = Global.CharacterMgr.CurSceneReliveTime.ToString();
    }

    void OnDisable() 
    {
        m_Tran.localPosition = new Vector3(m_Tran.localPosition.x, 800f, 0f);
    
        // Cancels any pending Invoke calls on this component before the countdown value is reset.
        CancelInvoke();
        m_TimeCount = 5;
        ui_TimeCount.spriteName = string.Format("count_{0:D1}", m_TimeCount);
    }
    void Update() 
    {

    }

    //原地复活按钮
    public void OnReliveClick()
    {
        m_TimeCount = 5 ;
        Debug.Log(UIButton.current.name + ":Click");
        Global.GUIMgr.ClosePanelView("Tips_ReliveForm");


        // The relive request is sent only when the money check returns true. The check is also
        // given OnCloseFinished as a Tips_ComfirmForm callback.
        if(Global.DataMgr.UserData.IsEnougyMoney(1,8,new Tips_ComfirmForm.FunctionCallback(OnCloseFinished)))
        {
            Global.MainPlayerMgr.Send_ReliveAllHero(1);
        }
    }

    public void TimeCount()
    {
        ui_TimeCount.spriteName = string.Format("count_{0:D1}",m_TimeCount);
        ui_TimeCount.transform.localScale = Vector3.one * 2;
        TweenScale.Begin(ui_TimeCount.gameObject,1f,Vector3.one);
        Global.AudioMgr.PlayEOM((ushort)EventIDPreference.UI_NSECOND,true,false);

        // Re-adds TimeCount to the onFinished event of the tween that is currently finishing, so
        // the next step starts when this one-second scale ends.
        EventDelegate.Add(UITweener.current.onFinished,new EventDelegate(TimeCount));
        // Starting from 5, the sprites go count_5, count_4 through count_0. When the counter is 0,
        // it is set to 1 and the panel closes, and the counter no longer decrements.
        if(m_TimeCount < 1)
        {
                m_TimeCount = 1 ;
                ClosePanel();
            }
            else
            {
                --m_TimeCount;
            }
        }

    public void ClosePanel()
    {
        if (m_bgTrans!= null)
        {
            m_bgTrans.gameObject.SetActive(false);
        }
        Global.GUIMgr.UIAddUDOutEffect(gameObject,800f,0.3f,0.1f,new EventDelegate(OnCloseFinished));
    }
    public void OnCloseFinished()
    {
        Global.GUIMgr.OpenResultForm();
    }

}
