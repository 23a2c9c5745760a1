/*
 * Notice panel. On enable it slides in and requests the notice list, and UpdateNoticeData takes
 * the reply, filling one row per notice and marking each as new. Clicking a row button moves the
 * rows below it down and shows its body; clicking the same open row again restores the layout.
 * m_CurIndex and m_IsOpenContent together track which row is open between clicks.
 */
using GameServer.Pack;
using UnityEngine;

public class Tips_MailForm : MonoBehaviour
{
    public UILabel[] Labels_Title;

    public UILabel[] Labels_Content;

    public Transform[] Go_MailParent;

    public Transform[] Go_Body;

    public Transform[] Go_SpriteNewTag;

    private Transform m_Tran;

    private bool m_IsOpenContent = false;

    /// <summary>
    /// Zero-based row of the last click, or -1 before any click.
    /// </summary>
    private int m_CurIndex = -1;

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
        Global.DataMgr.UserData.Send_GetNoticeList();
    }

    private void OnUIInFinished()
    {
    }

    private void OnDisable()
    {
        m_Tran.localPosition = new Vector3(800f, m_Tran.localPosition.y, 0f);
    }

    /// <summary>
    /// Shows one row per notice and hides the rows after the last notice.
    /// </summary>
    public void UpdateNoticeData(RspNoticePack rspNoticePack)
    {
        // Assumes there are no more notices than entries in each row array.
        for (int i = 0; i < rspNoticePack.NoticeDataList.Count; i++)
        {
            UpdateOneNoticeData(i, rspNoticePack.NoticeDataList[i]);
        }
        if (rspNoticePack.NoticeDataList.Count < Go_MailParent.Length)
        {
            for (int i = rspNoticePack.NoticeDataList.Count; i < Go_MailParent.Length; i++)
            {
                Go_MailParent[i].gameObject.SetActive(false);
            }
        }
    }

    private void UpdateOneNoticeData(int index, NoticeData data)
    {
    
        Go_MailParent[index].gameObject.SetActive(true);
        Labels_Title[index].text = data.Title;
        Global.GUIMgr.DepartStringPerLine(Labels_Content[index], data.Content, 10);
        UpdateNoticeStatus(index);
    }

    private void UpdateNoticeStatus(int index)
    {
        // Every filled row is marked new; the mark clears only when its body is opened.
        Go_SpriteNewTag[index].gameObject.SetActive(true);
    }

    private void UpdateNoticeContent(int index, bool isOpen)
    {
        // Opening one body closes all the others, so at most one row is expanded.
        Go_Body[index].gameObject.SetActive(isOpen);
        Go_SpriteNewTag[index].gameObject.SetActive(false);
        for (int i = 0; i < Go_Body.Length; i++)
        {
            if (i == index) continue;
            Go_Body[i].gameObject.SetActive(false);
        }
    }

    /// <summary>
    /// index is one-based here, since the caller passes the button digit plus one. Clicking the
    /// open item again restores the default layout with rows 80 apart starting at y = 70.
    /// Otherwise, the rows below the clicked one shift 160 lower to make room for its body.
    /// </summary>
    private void UpdateItemPosition(int index)
    {

        Vector3 v;
        // index − 1 is the zero-based row; the same row while open collapses, any other click
        // expands.
        if (index - 1 == m_CurIndex && m_IsOpenContent == true)
        {
            // Five rows are laid out, so Go_MailParent needs at least five entries.
            for (int i = 0; i < 5; i++)
            {
                v = Go_MailParent[i].localPosition;
                Go_MailParent[i].localPosition = new Vector3(v.x, 70 - i * 80, v.z);
            }
            m_IsOpenContent = false;
        }
        else
        {
            for (int i = 0; i < 5; i++)
            {
                v = Go_MailParent[i].localPosition;
                Go_MailParent[i].localPosition = new Vector3(v.x, 70 - i * 80, v.z);
            }
            // Example: button 1 gives index 2. The rows reset to y 70, −10, −90, −170 and −250,
            // then rows 2 to 4 drop to −250, −330 and −410, leaving room under row 1.
            for (int i = index; i < 5; i++)
            {
                v = Go_MailParent[i].localPosition;
                Go_MailParent[i].localPosition = new Vector3(v.x, v.y - 160, v.z);
            }
            m_IsOpenContent = true;
        }

        UpdateNoticeContent(index - 1, m_IsOpenContent);
    }

    public void OnBtnCloseClick()
    {
        Global.GUIMgr.ClosePanelView("Tips_MailForm");
    }

    public void OnBtnMailClick()
    {
        string name = UIButton.current.name;
        // Button names end in a zero-based row digit, so only rows 0 to 9 parse.
        int index = int.Parse(name.Substring(name.Length - 1, 1));

        Debug.Log(index + ":Click");
        UpdateItemPosition(index + 1);
        // Set after the layout call so UpdateItemPosition compares against the previous click.
        m_CurIndex = index;
    }
}
