using UnityEngine;
using System.Collections.Generic;

public class Tips_MaskGuide : MonoBehaviour {

	Transform m_Tran;

	public Transform go_Dialog;
	public Transform go_LightRect;
	public UILabel Label_intro;
	List<RGuideData> guideList;

	bool m_IsLeft;

	void Awake()
	{
		m_Tran = transform;
	}

	void Start () 
	{

	
	}


	void OnEnable()
	{
		go_Dialog.gameObject.SetActive(false);
	}
	
	void OnDisable()
	{
		go_Dialog.transform.localPosition = new Vector3(-800 , 0 , 0.0f);
	}

	public void UpdateCurGuideData()
	{

	}

	public void UpdateGuideDialog(int id)
	{
		// The table gives the dialog's Y position, and id also indexes
		// NEWBIE_GUIDE_CONTENTS, so both tables must cover the id.
		int posY = ConstPreference.GUIDE_DIALOG_POSY[id];

		// The dialog starts off-screen at x = -800 and the in-effect then slides it 800 in.
		go_Dialog.transform.localPosition = new Vector3(-800 ,posY, 0f);
		go_Dialog.gameObject.SetActive(true);

		Global.GUIMgr.DepartStringPerLine(Label_intro , ConstString.NEWBIE_GUIDE_CONTENTS[id] , 14);
		Global.GUIMgr.UIAddLRInEffect(go_Dialog.gameObject,800,0.3f,0.1f,true,null);
	
	}


}
