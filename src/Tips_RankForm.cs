/*
 * Ranking panel. On enable it slides in and requests the ranking list; UpdateAllData takes the
 * reply, writing names and scores into the rows and the player's own rank and score into two
 * labels.
 */
using GameServer.Pack;
using UnityEngine;

public class Tips_RankForm : MonoBehaviour
{
    public UILabel Label_MyScore;

    public UILabel Label_MyRank;

    public UILabel[] Labels_UserName;
    public UILabel[] Labels_Score;

    public Transform[] ItemChildren;

    private Transform m_Tran;

    private void Awake()
    {
        m_Tran = transform;
    }

    private void Start()
    {
    }

    private void OnEnable()
    {
        Global.GUIMgr.UIAddLRInEffect(m_Tran.gameObject, -800f, 0.3f, 0.1f, false, new EventDelegate(OnUIInFinished));
        Global.DataMgr.UserData.Send_GetRankingList();
    }

    private void OnUIInFinished()
    { 
    }

    private void OnDisable()
    {
        m_Tran.localPosition = new Vector3(800f, m_Tran.localPosition.y, 0f);
    }

    public void UpdateAllData(RspRankingPack rankData)
    {
        UpdateRankingList(rankData);
        UpdateMySelfRanking(rankData);
    }

    public void UpdateRankingList(RspRankingPack rankData)
    {
        // Fills as many rows as the smaller of the entry count and ItemChildren.
        int maxCount = Mathf.Min(rankData.RankDataList.Count, ItemChildren.Length);
        for (int i = 0; i < maxCount; i++)
        {
            Labels_UserName[i].text = rankData.RankDataList[i].UserName;
            Labels_Score[i].text = rankData.RankDataList[i].Score.ToString();
        }
        // Rows after the data, up to 20, are blanked, so both label arrays need at least 20
        // entries. Example: 7 entries fill rows 0 to 6 and clear rows 7 to 19.
        if (maxCount <= 20)
        {
            for (int i = maxCount; i < 20; i++)
            {
                Labels_UserName[i].text = string.Empty;
                Labels_Score[i].text = string.Empty;
            }
        }
    }

    public void UpdateMySelfRanking(RspRankingPack rankData)
    {
        Label_MyRank.text = rankData.MySelfRank.ToString();
        Label_MyScore.text = rankData.MySelfScore.ToString();
    }

    public void OnBtnCloseClick()
    {
        Global.GUIMgr.ClosePanelView("Tips_RankForm");
    }
}
