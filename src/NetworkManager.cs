/*
 * Singleton that builds each server request as an ActionResult of string keys and values and
 * passes it with a callback to Net.Instance. Send chooses the HTTP service URL or the socket
 * host:port and sets NetWriter's URL before every request. Auto-login checks connectivity and then
 * logs in with the device id. On success it fetches user data and feeds the decoded protobuf pack
 * into UserData; on failure it builds an error result so the same callback shows the error dialog.
 * Most Send_ methods only map their arguments onto keys.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using System.Net.Sockets;
using ICSharpCode.SharpZipLib.GZip;
using ProtoBuf;

using UnityEngine;
using GameServer.Pack;

/// <summary>
/// 网络管理器
/// </summary>
public class NetworkManager
{

#region 服务器地址
    private static NetworkManager m_Instance;

    /// <summary>
    /// The host comes from the GAME_SERVER_HOST environment variable, with a fixed fallback when it
    /// is unset.
    /// </summary>
    private static readonly string serverAdd = Environment.GetEnvironmentVariable("GAME_SERVER_HOST") ?? "203.0.113.10";
    private const string serverPort = "9001";
    private const string httpPort = "8036";

    /// <summary>
    /// The device's unique identifier serves as the user name for auto-register and auto-login.
    /// </summary>
    string android_IMEI = SystemInfo.deviceUniqueIdentifier;
    public string default_password = "DEFAULT_PASSWORD_PLACEHOLDER";

    public int CurUserID;
    public string CurSessionId;

    /// <summary>
    /// Both URLs are built once when the instance is created; the socket one has no scheme and the
    /// HTTP one points at the service page.
    /// </summary>
    string hostServerUrl = string.Format("{0}:{1}", serverAdd, serverPort);
    string httpServerUrl = string.Format("http://{0}:{1}/service.aspx",serverAdd,httpPort);

    private NetworkManager()
    {
    }

    public static NetworkManager Instance
    {
        get
        {
            if (m_Instance == null)
            {
                m_Instance = new NetworkManager();
            }
            return m_Instance;
        }
    }

#endregion

    public void Init() {

    }

    public bool IsConnectServer()
    {
        // This reads the last error Net recorded instead of probing the connection. It clears an
        // error or timeout on the way, so the next call returns true unless a new error occurs.
        if (Net.Instance.curNetError == Net.eNetError.eNetError || Net.Instance.curNetError == Net.eNetError.eTimeOut)
        {
            Net.Instance.curNetError = Net.eNetError.eNoError;
            return false;
        }
        return true;
    }
    /// <summary>
    /// 统一发送接口
    /// </summary>
    /// <param name="actType"></param>
    /// <param name="callback"></param>
    /// <param name="param"></param>
    public void Send(ActionType actType, Action<ActionResult> callback, ActionParam param=null, bool isHttp=true)
    {
        // The HTTP URL is the default. The URL is set on every call because NetWriter keeps only
        // one.
        string url= isHttp? httpServerUrl : hostServerUrl;
        NetWriter.SetUrl(url);
        Net.Instance.Send((int)actType, callback, param,true);
    }

    /// <summary>
    /// Decodes the protobuf pack sent base64 in the answer's field "pack"; null when there is none.
    /// </summary>
    public static T ReadPack<T>(ActionResult result) where T : class
    {
        // A value that is not valid base64 makes Convert.FromBase64String throw a FormatException.
        if (result["pack"] == null) return null;
        return Serializer.Deserialize<T>(new System.IO.MemoryStream(Convert.FromBase64String(result["pack"])));
    }

    /// <summary>
    /// Meant to run as a coroutine via StartCoroutine. Yielding a plain value waits one frame
    /// before the dialog opens.
    /// </summary>
    public IEnumerator ShowNetErrorDialog() {
        yield return 1;
        Global.ShowOkDialog("服务器连接错误,请确认您的网络是否通畅", "服务器错误", false, "确认", null);
    }
    /// <summary>
    /// 发送注册
    /// </summary>
    public void Send_Register()
    {
        // Sends with no callback, so the reply is not handled.
        Send_Register(android_IMEI,default_password, null);
    }
    public void Send_Register(string userName,string password, Action<ActionResult> callback)
    {
        ActionResult result=new ActionResult();
        result["userName"] = userName;
        // The password is sent as MD5Utils.Encrypt over its UTF-8 bytes, never as plain text.
        result["password"] = MD5Utils.Encrypt(System.Text.Encoding.UTF8.GetBytes(password));
        Send(ActionType.UserRegister, callback, result);
    }
    /// <summary>
    /// 发送自动登陆
    /// </summary>
    public void Send_Login()
    {
        // When offline, a local result carrying ActionData_ErrorCode goes through the same
        // callback, so both paths share one error dialog.
        if (Global.NetworkMgr.IsConnectServer())
        {
            Send_Login(android_IMEI, default_password, Recv_LoginCallback);
        }
        else
        {
            ActionResult result = new ActionResult();
            result["resultStatus"] = ConstPreference.ActionData_ErrorCode.ToString();
            Recv_LoginCallback(result);
        }
    }

    private void Recv_LoginCallback(ActionResult result) {
        // Throws if resultStatus is missing or not numeric.
        int resultStatus = int.Parse(result["resultStatus"]);
        if (resultStatus != (int)ErrorCodeType.OK)
        {
            if (resultStatus == ConstPreference.ActionData_ErrorCode)
            {
                Main.Instance.StartCoroutine(Global.NetworkMgr.ShowNetErrorDialog());
            }
            Debug.Log(result["resultStatus"] + ":" + result["errorInfo"]);
        }
        else
        {
            // The user-data reply's pack is decoded as RspUserPack; ReadPack passes null when
            // there is no pack.
            Send_GetUserData(r => Global.DataMgr.UserData.UpdateUserDataFromServer(ReadPack<RspUserPack>(r)));
        }
    }

    /// <summary>
    /// 发送登陆
    /// </summary>
    public void Send_Login(string userName, string password, Action<ActionResult> callback)
    {
        ActionResult result = new ActionResult();
        // With an empty user name, the login is sent with no credentials.
        if (!string.IsNullOrEmpty(userName))
        {
            result["userName"] = userName;
            result["password"] = MD5Utils.Encrypt(System.Text.Encoding.UTF8.GetBytes(password));
        }
        Send(ActionType.UserLogin, callback, result);
    }

    /// <summary>
    /// 获取玩家数据
    /// </summary>
    public void Send_GetUserData(Action<ActionResult> callback)
    {
        // No parameters are sent, so param stays null.
        Send(ActionType.UserInfo, callback);
    }
    /// <summary>
    /// 英雄升级
    /// </summary>
    /// <param name="heroId"></param>
    /// <param name="callback"></param>
    public void Send_HeroLvUp(ushort heroId, Action<ActionResult> callback)
    {
        ActionResult result = new ActionResult();
        result["heroId"] = heroId.ToString();
        Send(ActionType.HeroLvUp, callback, result);
    }

    /// <summary>
    /// 英雄装备升级
    /// </summary>
    /// <param name="heroId"></param>
    /// <param name="index"></param>
    /// <param name="callback"></param>
    public void Send_EquipLvUp(ushort heroId, int index, Action<ActionResult> callback)
    {
        ActionResult result = new ActionResult();
        result["heroId"] = heroId.ToString();
        result["index"] = index.ToString();
        Send(ActionType.EquipLvUp, callback, result);
    }

    /// <summary>
    /// 英雄购买
    /// </summary>
    /// <param name="heroId"></param>
    /// <param name="callback"></param>
    public void Send_HeroPurchase(ushort heroId, Action<ActionResult> callback)
    {
        ActionResult result = new ActionResult();
        result["heroId"] = heroId.ToString();
        Send(ActionType.HeroPurchase, callback, result);
    }

    /// <summary>
    /// 道具购买
    /// </summary>
    /// <param name="itemId"></param>
    /// <param name="callback"></param>
    public void Send_ItemPurchase(ushort itemId,Action<ActionResult> callback) {
        ActionResult result = new ActionResult();
        result["heroId"] = itemId.ToString();
        Send(ActionType.ItemPurchase, callback, result);
    }

    /// <summary>
    /// 战后统计
    /// </summary>
    /// <param name="resultPack"></param>
    /// <param name="callback"></param>
    public void Send_FightResult(ReqFightResultPack resultPack, Action<ActionResult> callback)
    {
        // Each pack field is sent as a string under its own key.
        ActionResult result = new ActionResult();
        result["fightType"] = resultPack._FightType.ToString();
        result["fightResult"] = resultPack._FightResult.ToString();
        result["getGold"] = resultPack._GetGold.ToString();
        result["curSceneLevelID"] = resultPack._CurScene_LevelID.ToString();
        result["curSceneFightGold"] = resultPack._CurScene_FightGold.ToString();
        result["curSceneScore"] = resultPack._CurScene_Score.ToString();
        result["curSceneKilledNum"] = resultPack._CurScene_KilledNum.ToString();
        result["curSceneMaxMonsterNum"] = resultPack._CurScene_MaxMonsterNum.ToString();
        result["usedBoomNum"] = resultPack._BoomUsedNum.ToString();
        Send(ActionType.FightResult, callback, result);
    }
    /// <summary>
    /// 战后商店购买
    /// </summary>
    /// <param name="typeId"></param>
    /// <param name="index"></param>
    /// <param name="callback"></param>
    public void Send_ShopPurchase(int typeId, int index, Action<ActionResult> callback)
    {
        ActionResult result = new ActionResult();
        result["userId"] = typeId.ToString();
        result["index"] = index.ToString();
        Send(ActionType.ShopPurchase, callback, result);
    }


    /// <summary>
    /// 英雄复活购买购买
    /// </summary>
    /// <param name="time"></param>
    /// <param name="callback"></param>
    public void Send_RelivePurchase(int time, Action<ActionResult> callback)
    {
        ActionResult result = new ActionResult();
        result["index"] = time.ToString();
        Send(ActionType.RelivePurchase, callback, result);
    }
    /// <summary>
    /// 更新排行
    /// </summary>
    /// <param name="UserName"></param>
    /// <param name="score"></param>
    /// <param name="callback"></param>
    public void Send_UpdateRank(string UserName,int score, Action<ActionResult> callback)
    {
        ActionResult result = new ActionResult();
        result["userName"] = UserName;
        result["Score"] = score.ToString();
        Send(ActionType.UpdateRank, callback, result);
    }

    /// <summary>
    /// 获取排行
    /// </summary>
    /// <param name="pageIndex"></param>
    /// <param name="pageSize"></param>
    public void Send_GetRanking(int pageIndex, int pageSize,Action<ActionResult> callback)
    {
        ActionResult result = new ActionResult();
        result["index"] = pageIndex.ToString();
        result["PageSize"] = pageSize.ToString();
        Send(ActionType.GetRanking, callback, result);
    }
    /// <summary>
    /// 获取通知信息
    /// </summary>
    /// <param name="pageIndex"></param>
    /// <param name="pageSize"></param>
    /// <param name="callback"></param>
    public void Send_GetNoticeList(int pageIndex, int pageSize, Action<ActionResult> callback)
    {
        ActionResult result = new ActionResult();
        result["index"] = pageIndex.ToString();
        result["PageSize"] = pageSize.ToString();
        Send(ActionType.GetNoticeList, callback, result);
    }

    /// <summary>
    /// 更新当前指引ID
    /// </summary>
    /// <param name="guideID"></param>
    /// <param name="callback"></param>
    public void Send_UpdateGuideID(int guideID, Action<ActionResult> callback)
    {
        ActionResult result = new ActionResult();
        result["index"] = guideID.ToString();
        Send(ActionType.UpdateGuideID, callback, result);
    }

    /// <summary>
    /// 更新当前使用的英雄
    /// </summary>
    /// <param name="heroId"></param>
    /// <param name="isAdd2Use">索引此时表示是否添加：1添加，-1减少</param>
    /// <param name="callback"></param>
    public void Send_UpdateHeroInUse(ushort heroId, int isAdd2Use, Action<ActionResult> callback)
    {
        ActionResult result = new ActionResult();
        result["heroId"] = heroId.ToString();
        result["index"] = isAdd2Use.ToString();
        // The index key carries the add flag: 1 adds the hero to use and -1 removes it.
        Send(ActionType.UpdateHoroInUse, callback, result);
    }

    /// <summary>
    /// 获取每日奖励
    /// </summary>
    /// <param name="dayIndex"></param>
    public void Send_GetDailyReward(int dayIndex, Action<ActionResult> callback)
    {
        ActionResult result = new ActionResult();
        result["index"] = dayIndex.ToString();
        Send(ActionType.GetDailyReward, callback, result);
    }

    /// <summary>
    /// 获取战后奖励
    /// </summary>
    public void Send_GetFightReward(ushort rewardId, Action<ActionResult> callback)
    {
        ActionResult result = new ActionResult();
        result["index"] = rewardId.ToString();
        Send(ActionType.GetFightReward, callback, result);
    }

    /// <summary>
    /// 获取礼包奖励
    /// </summary>
    public void Send_GetGiftReward(int giftId,int num,Action<ActionResult> callback)
    {
        ActionResult result = new ActionResult();
        result["index"] = giftId.ToString();
        // The count is sent under the itemId key.
        result["itemId"] = num.ToString();
        Send(ActionType.GetGiftReward, callback, result);
    }
    /// <summary>
    /// 生成计费订单
    /// </summary>
    /// <param name="giftId"></param>
    /// <param name="callback"></param>
    public void Send_MakePayOrder(int giftId, Action<ActionResult> callback)
    {
        ActionResult result = new ActionResult();
        result["index"] = giftId.ToString();
        Send(ActionType.MakePayOrder, callback, result);
    }
#region GM功能
    /// <summary>
    /// 删除指定用户
    /// </summary>
    /// <param name="userId"></param>
    /// <param name="callback"></param>
    public void Send_DeleteUserById(int userId, Action<ActionResult> callback)
    {
        ActionResult result = new ActionResult();
        result["userId"] = userId.ToString();
        Send(ActionType.DeleteUser, callback, result);
    }

    /// <summary>
    /// 更新金币
    /// </summary>
    /// <param name="userId"></param>
    /// <param name="moneyType"></param>
    /// <param name="index"></param>
    /// <param name="callback"></param>
    public void Send_UpdateMoney(ushort userId,int moneyType, int index, Action<ActionResult> callback)
    {
        ActionResult result = new ActionResult();
        result["userId"] = userId.ToString();
        // The money type and amount go under MoneyTypeId and index.
        result["MoneyTypeId"] = moneyType.ToString();
        result["index"] = index.ToString();
        Send(ActionType.UpdateMoney, callback, result);
    }
    /// <summary>
    /// 更新最大关卡
    /// </summary>
    /// <param name="userId"></param>
    /// <param name="maxSceneId"></param>
    /// <param name="callback"></param>
    public void Send_UpdateMaxScene(ushort userId, int maxSceneId, Action<ActionResult> callback)
    {
        ActionResult result = new ActionResult();
        result["userId"] = userId.ToString();
        result["index"] = maxSceneId.ToString();
        Send(ActionType.UpdateMaxScene, callback, result);
    }
#endregion
}
