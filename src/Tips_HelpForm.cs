/*
 * Help panel that slides in sideways on enable, returns to x = 800 on disable, and closes itself
 * through the GUI manager.
 */
using UnityEngine;

public class Tips_HelpForm : MonoBehaviour {

	Transform m_Tran;

	void Awake()
	{
		m_Tran = transform;
	}

	void Start () 
	{

	}


	void OnEnable()
	{
		Global.GUIMgr.UIAddLRInEffect(gameObject,-800,0.3f,0.1f,false,null);
	}
	
	void OnDisable()
	{
		m_Tran.localPosition = new Vector3(800 , m_Tran.localPosition.y , 0.0f);
	}

	public void OnBtnCloseClick()
	{
		Global.GUIMgr.ClosePanelView("Tips_HelpForm");
	}

}
