/*
 * Loading screen that shows a random tip and hero on each enable or click, spins go_loading every
 * frame, and on fight-init closes, enables movement and opens the fight plot.
 */
using UnityEngine;
using System.Collections;

public class Tips_LoadingForm : MonoBehaviour {

	public Transform go_loading;
	public UISprite Sprite_hero;
	public UISprite Sprite_TipsBg;
	public UILabel Label_tips;

	ArrayList m_ItemList;
	public float Rotate_Speed = 10;
	int m_curPageNum;
	
	void Awake()
	{
		Main.Instance.OnFightInitFinished += OnClose;
	}

	void OnEnable()
	{
		UpdateAll();
	}

	void OnDisable()
	{

	}
	
	void UpdateHero()
	{
		// Int Random.Range excludes the maximum, so heroes 1 to MAX_HERO_NUM − 1 are picked.
		int heroRanNum = Random.Range(1 , ConstPreference.MAX_HERO_NUM);
		string name = string.Format("ui_hero{0:D3}" , heroRanNum);
		Sprite_hero.spriteName = name;
		Sprite_hero.MakePixelPerfect();
	}

	void UpdateTips()
	{
		int curNum = 0;
		curNum = Global.GUIMgr.DepartStringPerLine(Label_tips,ConstString.TIPS[Random.Range(0 , ConstString.TIPS.Length)] , 20);
		// The background grows 40 per wrapped line; 3 lines give 120.
		Sprite_TipsBg.height = curNum*40;
	}

	void UpdateAll()
	{
		UpdateTips();
		UpdateHero();
	}

	void OnClick()
	{
		UpdateAll();
	}

	void OnClose()
	{
		Global.GUIMgr.ClosePanelView("Tips_LoadingForm");
		Global.MainPlayerMgr.IsOpenMove = true;
		Global.PlotMgr.OpenPlotDialog((int)EPlotType.PLOT_FIGHT_INIT);
	}
	
	void Update()
	{
		if(go_loading != null)
			go_loading.transform.Rotate(Vector3.back , Rotate_Speed);	
	}
}
