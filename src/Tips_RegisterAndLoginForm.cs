using UnityEngine;

/// <summary>
/// Registration and login handlers do nothing yet; only the close button has an effect.
/// </summary>
public class Tips_RegisterAndLoginForm : MonoBehaviour {

    public UIInput Input_UserId;
    public UIInput Input_Pwd;
    private Transform m_Tran;

    void Awake() 
    {
        m_Tran = transform;
    }

    void Start() 
    {
    }

    void OnEnable() 
    {
        Global.GUIMgr.UIAddUDInEffect(gameObject, -800f, 0.3f, 0.1f, false, null);
    }

    void OnDisable() 
    {
        // Parks the panel off-screen at y 800 so the slide-in on the next enable starts from
        // outside the view.
        transform.localPosition = new Vector3(transform.localPosition.x, 800f, 0f);
    }

    public void OnBtnRegisterClick()
    {
    }

    public void OnBtnLoginClick()
    {
    }

    public void OnBtnCancelClick()
    {
    }

    public void OnBtnCloseClick()
    {
        Global.GUIMgr.ClosePanelView("Tips_RegisterAndLoginForm");
    }
}
