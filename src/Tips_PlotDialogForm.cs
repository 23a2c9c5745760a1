using UnityEngine;
using System.Collections;
using System.Collections.Generic;

public class Tips_PlotDialogForm : MonoBehaviour {

	Transform m_Tran;

	public UILabel Label_Left_Speak;
	public UILabel Label_Right_Speak;
	public UILabel Label_Left_Speaker;
	public UILabel Label_Right_Speaker;
	public UISprite Sprite_Left_Head;
	public UISprite Sprite_Right_Head;
	public Transform go_left_Dialog;
	public Transform go_right_Dialog;

	bool m_IsLeft;
	int m_CurOrder = 1;
	List<RPlotData> plotList;

	void Awake()
	{
		m_Tran = transform;
	}

	void Start () 
	{

	}

	void OnEnable()
	{
		m_IsLeft = false;
		// Cancels any wait left from an earlier showing before the first line appears.
		StopAllCoroutines();
		UpdatePlotShow(m_CurOrder);
	}

	void OnDisable()
	{
		go_left_Dialog.transform.localPosition = new Vector3(-800,go_left_Dialog.transform.localPosition.y , 0.0f);
		go_right_Dialog.transform.localPosition = new Vector3(800,go_right_Dialog.transform.localPosition.y , 0.0f);
		m_CurOrder = 1;
	}


	public void UpdatePlotShow(int order)
	{
		RPlotData data = Global.PlotMgr.GetPlotByOrder(order);
		// Past the last line the plot ends.
		if(data == null)
		{
			StartCoroutine("WaitPlotOver");
			return;
		}

		if(m_IsLeft)
		{
			UpdateLeftDialog(data);
		}
		else
		{
			UpdateRightDialog(data);
		}
		// Toggled after showing, so m_IsLeft true means the right dialog was shown last.
		m_IsLeft = !m_IsLeft;
		m_CurOrder ++;
	}

	void UpdateLeftDialog(RPlotData curPlotData)
	{
		go_left_Dialog.transform.localPosition = new Vector3(-800,go_left_Dialog.transform.localPosition.y , 0.0f);

		Sprite_Left_Head.spriteName = Global.PlotMgr.GetPlotHeadPicByID(curPlotData._SpeakerID);

		Label_Left_Speaker.text = Global.PlotMgr.GetPlotSpeakerNameByID(curPlotData._SpeakerID);

		Global.GUIMgr.DepartStringPerLine(Label_Left_Speak , curPlotData._SpeakContent , 20);

		Global.GUIMgr.UIAddLRInEffect(go_left_Dialog.gameObject,800,0.3f,0.1f,true
		                        ,new EventDelegate(OnFinished));
		

	}

	void UpdateRightDialog(RPlotData curPlotData)
	{
		go_right_Dialog.transform.localPosition = new Vector3(800,go_right_Dialog.transform.localPosition.y , 0.0f);

		Sprite_Right_Head.spriteName = Global.PlotMgr.GetPlotHeadPicByID(curPlotData._SpeakerID);

		Label_Right_Speaker.text = Global.PlotMgr.GetPlotSpeakerNameByID(curPlotData._SpeakerID);

		Global.GUIMgr.DepartStringPerLine(Label_Right_Speak , curPlotData._SpeakContent , 20);

		Global.GUIMgr.UIAddLRInEffect(go_right_Dialog.gameObject,-800,0.3f,0.1f,false
		                        ,new EventDelegate(OnFinished));


		
	}

	void OnFinished()
	{
		// Moves on automatically 5 s after the last line has slid in; a line passed by a tap while
		// still sliding in starts no advance of its own.
		StopAllCoroutines();
		StartCoroutine(NextDialog());
	}

	IEnumerator NextDialog()
	{
		yield return new WaitForSeconds(5f);
		UpdatePlotShow(m_CurOrder);
	}

	public void OnNextPlotDialog()
	{
		StopAllCoroutines();
		//及时终止打字效果
		TypewriterEffect typeWrite = null;
		// m_IsLeft already points at the next side, so the label still typing is on the opposite
		// side.
		if(m_IsLeft)
			typeWrite = Label_Right_Speak.GetComponent<TypewriterEffect>();
		else
			typeWrite = Label_Left_Speak.GetComponent<TypewriterEffect>();
		
		if(typeWrite != null)
			typeWrite.charsPerSecond = 300;
		
		UpdatePlotShow(m_CurOrder);
	}

	public void OnBtnPassClick()
	{
		StopAllCoroutines();
		StartCoroutine("WaitPlotOver");
	}

	IEnumerator WaitPlotOver()
	{
		// Yielding a plain value waits one frame before the flag is set.
		yield return 1;
		Global.PlotMgr.IsCurPlotOver = true;
	}


}
