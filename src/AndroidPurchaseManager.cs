/*
 * Connects a Unity scene object to purchase, query and unsubscribe calls on the current Android
 * activity, then records a successful purchase with the game server. Start fetches the activity.
 * Purchase_Order stores the chosen code index so the success callback can reuse it. On success,
 * Send_MakePayOrder sends the order; its reply handler Recv_MakePayOrder then calls
 * Send_UpdatePayOrder to claim the gift reward. When the server is not connected, each of those
 * two steps builds a local ActionResult holding the error code and passes it to the same handler
 * the network reply would reach.
 */
using UnityEngine;
using System;

public class AndroidPurchaseManager : MonoBehaviour
{
    static AndroidPurchaseManager m_Instance;

    public static AndroidPurchaseManager Instance
    {
        get
        {
            if (m_Instance == null)
            {
                // FindObjectOfType returns null when no such object is in the scene, so Instance
                // can be null and is searched again on each access until one exists.
                m_Instance = UnityEngine.Object.FindObjectOfType(typeof(AndroidPurchaseManager)) as AndroidPurchaseManager;
            }
            return m_Instance;
        }
    }

    AndroidPurchaseManager() { }

    /// <summary>
    /// Sent as the reward gold only when the pay code is 12; every other code sends 0.
    /// </summary>
    public int FightRewardGold = 0;

    AndroidJavaObject purchaseActivity;
	public bool IsPaySuccessed = true;
	/// <summary>
	/// Stays -1 until the first Purchase_Order; the success callback and the reward request both
	/// read it.
	/// </summary>
	private int m_CodeIndex = -1;

    #region Unity Life Cycle

    // Use this for initialization
    void Start()
    {
        //初始化安卓购买接口 
        AndroidJavaClass jc = new AndroidJavaClass("com.unity3d.player.UnityPlayer");
        // Purchase_Order, Purchase_Query and Purchase_UnSubscribe call into this object, so they
        // need Start to have run first.
        purchaseActivity = jc.GetStatic<AndroidJavaObject>("currentActivity");
    }
	
    #endregion

    #region 支付流程

    /// <summary>
    /// Sdk方法调用
    /// </summary>
    public void Purchase_Order(int codeIndex)
    {
        // Stored before the Java call so the success callback can find the code; a second order
        // placed before the first callback overwrites it.
        m_CodeIndex = codeIndex;
        purchaseActivity.Call("Purchase_Order", m_CodeIndex);
    }

    //sdk查询
    public void Purchase_Query( int codeIndex )
	{
		int nCodeIndex = codeIndex;
		purchaseActivity.Call("Purchase_Query", nCodeIndex );
	}

    //sdk退订
    public void Purchase_UnSubscribe( int codeIndex )
	{
        int nCodeIndex = codeIndex;
		purchaseActivity.Call("Purchase_UnSubscribe", nCodeIndex);
	}

    /// <summary>
    /// 购买失败处理
    /// </summary>
    /// <param name="result"></param>
    private void AndroidCallback_PurchaseFailed(string result)
    {
        IsPaySuccessed = false;
    }

    /// <summary>
    /// 购买成功  需要记录订单
    /// </summary>
    /// <param name="result"></param>
    private void AndroidCallback_PurchaseSucc(string result)
    {
        // The order is recorded before the flag flips, using the code saved by the latest
        // Purchase_Order.
        Send_MakePayOrder( m_CodeIndex );
        IsPaySuccessed = true;
	}

    private void Send_MakePayOrder(int curPayCode)
    {
        if( Global.NetworkMgr.IsConnectServer() )
        {
            Global.NetworkMgr.Send_MakePayOrder( curPayCode, Recv_MakePayOrder);
        }
        else
        {
            // Offline path: a synthetic result with the error code makes Recv_MakePayOrder show
            // the network error dialog instead of granting the reward.
            ActionResult result = new ActionResult();
            result["resultStatus"] = ConstPreference.ActionData_ErrorCode.ToString();
            Recv_MakePayOrder(result);
        }
    }

    private void Recv_MakePayOrder(ActionResult result)
    {
        // int.Parse throws a FormatException if the status text is not a number.
        int resultStatus = int.Parse( result["resultStatus"] );

        if (resultStatus != 0)
        {
            // Only the network error code stops the flow; any other non-zero status is logged but
            // still goes on to claim the reward, the same as status 0.
            if( resultStatus == ConstPreference.ActionData_ErrorCode )
            {
                Main.Instance.StartCoroutine( Global.NetworkMgr.ShowNetErrorDialog() );
            }
            else
                Send_UpdatePayOrder(m_CodeIndex);
            Debug.Log(result["resultStatus"] + ":" + result["errorInfo"]);
        }
       	else
       	    Send_UpdatePayOrder( m_CodeIndex ); 
    }

    private void Send_UpdatePayOrder( int curPayCode )
    {
        int nRewardGold = 0;
        // Example: code 12 with FightRewardGold 300 requests 300 gold; code 5 requests 0.
        if (curPayCode == 12)
            nRewardGold = FightRewardGold;
        if( Global.NetworkMgr.IsConnectServer() )
        {
            Global.NetworkMgr.Send_GetGiftReward(curPayCode, nRewardGold, Global.DataMgr.UserData.Recv_OnGiftGet);
        }
        else
        {
            // Offline, the gift handler receives the error code directly, without a network round
            // trip.
            ActionResult result = new ActionResult();
            result["resultStatus"] = ConstPreference.ActionData_ErrorCode.ToString();
            Global.DataMgr.UserData.Recv_OnGiftGet(result);
        }
    }

    #endregion

    #region 查询与退订回调
    private void AndroidCallback_QuerySucc(string result)
    {
    }

    private void AndroidCallback_QueryFailed(string result)
    {
    }

    //退订
    private void AndroidCallback_UnSubscribe(string result)
    {
    }

	#endregion
}
