/*
 * Pause panel whose two buttons slide in on enable. Continue restarts a countdown: TimeCount shows
 * a count sprite, scales it from 2 to 1 over a second and registers itself on the tween's finish,
 * so it runs once per second until the count passes zero, then restores Gaming and closes. Exit
 * opens the main form and sets the restart state.
 */
using UnityEngine;

public class Tips_PauseForm : MonoBehaviour {
	Transform m_Tran;
	UIButton btn_goon;
	UIButton btn_exit;


	public UISprite ui_TimeCount;
	int m_TimeCount = 2;

	void Awake()
	{
		m_Tran = transform;

		Transform tempTran = null;
		tempTran =  m_Tran.FindChild("btn_goon");
		if(tempTran != null)
		{
			btn_goon = tempTran.GetComponent<UIButton>();
		}

		tempTran =  m_Tran.FindChild("btn_exit");
		if(tempTran != null)
		{
			btn_exit = tempTran.GetComponent<UIButton>();
		}
	}
	
	void Start () 
	{
	
	}


	void OnEnable()
	{
		ui_TimeCount.gameObject.SetActive(false);
		Global.GUIMgr.UIAddLRInEffect(btn_goon.gameObject,-500.0f,0.3f,0.1f,false,null);
		Global.GUIMgr.UIAddLRInEffect(btn_exit.gameObject,-500.0f,0.3f,0.15f,false,null);
	}
	
	void OnDisable()
	{
		btn_goon.transform.localPosition = new Vector3(500.0f , btn_goon.transform.localPosition.y , 0.0f);
		btn_exit.transform.localPosition = new Vector3(500.0f , btn_exit.transform.localPosition.y , 0.0f);
		// Resets the count and its sprite to 3 for the next opening.
		m_TimeCount = 3;
		ui_TimeCount.spriteName = string.Format("count_{0:D1}" , m_TimeCount);
	}

	public void TimeCount()
	{
		ui_TimeCount.gameObject.SetActive(true);
		// Starting from 3, the sprites shown are count_3, count_2, count_1 and count_0, with the
		// count sound on the first three; the call that shows count_0 closes the panel and sets
		// the count to 1.
		ui_TimeCount.spriteName = string.Format("count_{0:D1}" , m_TimeCount);
		ui_TimeCount.transform.localScale = Vector3.one*2;
		TweenScale.Begin(ui_TimeCount.gameObject, 1f, Vector3.one);
		EventDelegate.Add(ui_TimeCount.GetComponent<TweenScale>().onFinished,TimeCount);

		if(m_TimeCount < 1)
		{
			m_TimeCount = 1;
			ClosePanel();
		}
		else
		{
			m_TimeCount --;
		    Global.AudioMgr.PlayEOM((ushort)EOM_SFXType.SFX_COUNT, true, false);
		}
	}

	public void ClosePanel()
	{
		Global.CurState = GameState.Gaming;
		Global.GUIMgr.ClosePanelView("Tips_PauseForm");
	}


	public void OnGoonClick()
	{
		Debug.Log(UIButton.current.name + ":Click");

		// Moves both buttons out to the side while the countdown runs.
		btn_goon.transform.localPosition = new Vector3(500.0f , btn_goon.transform.localPosition.y , 0.0f);
		btn_exit.transform.localPosition = new Vector3(500.0f , btn_exit.transform.localPosition.y , 0.0f);
			m_TimeCount =3;
			TimeCount();
	    
	}

	public void OnExitClick()
	{
		Debug.Log(UIButton.current.name + ":Click");
		Global.GUIMgr.OpenPanelView("MainForm", string.Empty);
		Global.CurState = GameState.GameRestart;
	}
}
