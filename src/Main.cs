/*
 * Global gives static access to lazily instantiated camera and UI-root prefabs, to the manager
 * singletons, and to helpers for the confirm dialog. Main is the bootstrap MonoBehaviour. Start
 * launches the GameInit coroutine, which checks the managers, sets the resolution, waits for data
 * to load, builds the layers, starts the music, sets up the GUI and logs in. Update is a state
 * machine on Global.CurState. The GameStart, GameOver, GameRestart and GameClearData states each
 * do their work once and move to another state, while Gaming updates the managers every frame.
 * User data is saved on quit, on pause and on the Escape or Menu key.
 */
using UnityEngine;
using System;
using System.Collections;
using System.Collections.Generic;

public static class Global
{
    static GameObject m_UIRoot;
    static Camera m_MainCamera;
    static Camera m_UICamera;
    static Camera m_MaskUICamera;
    static Camera m_ViewCamera;
    public static bool DataLoadFinished = false;
    public static int TryTime = 10;
    public static GameState CurState;
    /// <summary>
    /// Cached after the first GetDialog call.
    /// </summary>
    static MGObject m_ComfirmDialog = null;

    public static Camera MainCamera
    {
        get
        {
            if (m_MainCamera == null)
            {
                // Created from Resources on first access; the tag makes Camera.main resolve to
                // this camera.
                m_MainCamera = UnityEngine.Object.Instantiate(Resources.Load("Prefabs/MainCamera", typeof(Camera))) as Camera;
                m_MainCamera.farClipPlane = 10000;
                m_MainCamera.tag = "MainCamera";
            }
            return m_MainCamera;
        }
        set
        {
            // Only null is accepted, so the setter can clear the cache and the next get builds a
            // new instance; non-null values are ignored.
            if (null == value)
            {
                m_MainCamera = null;
            }
        }
    }

    public static GameObject UIRoot
    {
        get
        {
            if (m_UIRoot == null)
            {
                m_UIRoot = UnityEngine.Object.Instantiate(Resources.Load("Prefabs/UIRoot", typeof(GameObject))) as GameObject;
            }
            return m_UIRoot;
        }
    }

    public static Camera UICamera
    {
        get
        {
            if (m_UICamera == null)
            {
                m_UICamera = UnityEngine.Object.Instantiate(Resources.Load("Prefabs/UICamera", typeof(Camera))) as Camera;
                // Reading UIRoot here creates the UI root first if needed.
                m_UICamera.transform.parent = UIRoot.transform;
                m_UICamera.tag = "UICamera";
            }

            return m_UICamera;
        }
        set
        {
            if (null == value)
            {
                m_UICamera = null;
            }
        }
    }

    public static Camera ViewCamera
    {
        get
        {
            if (m_ViewCamera == null)
            {
                m_ViewCamera = UnityEngine.Object.Instantiate(Resources.Load("Prefabs/ViewCamera", typeof(Camera))) as Camera;
                //光晕拖尾物体，不能超过摄像机区域，所以这个观察用的摄像机，只能和主摄像机保持一致。
                m_ViewCamera.farClipPlane = m_MainCamera.farClipPlane;
                // Reads m_MainCamera directly, not the MainCamera property, so MainCamera must
                // have been created before ViewCamera is first read.
                m_ViewCamera.orthographicSize = m_MainCamera.orthographicSize;
            }
            return m_ViewCamera;
        }
        set
        {
            if (null == value)
            {
                m_ViewCamera = null;
            }
        }
    }


    public static Camera MaskUICamera
    {
        get
        {
            if (m_MaskUICamera == null)
            {
                m_MaskUICamera = UnityEngine.Object.Instantiate(Resources.Load("Prefabs/MaskUICamera", typeof(Camera))) as Camera;
                m_MaskUICamera.transform.parent = UIRoot.transform;
            }

            return m_MaskUICamera;
        }
        set
        {
            if (null == value)
            {
                m_MaskUICamera = null;
            }
        }
    }

    public static AudioManager AudioMgr
    {
        get { return AudioManager.Instance; }
    }

    public static CharacterManager CharacterMgr
    {
        get { return CharacterManager.Instance; }
    }

    public static PlotManager PlotMgr
    {
        get { return PlotManager.Instance; }
    }

    public static MainPlayerManager MainPlayerMgr
    {
        get { return MainPlayerManager.Instance; }
    }

    public static GUIManager GUIMgr
    {
        get { return GUIManager.Instance; }
    }

    public static SceneManager SceneMgr
    {
        get { return SceneManager.Instance; }
    }

    public static EffectManager EffectMgr
    {
        get { return EffectManager.Instance; }
    }

    public static LayerManager LayerMgr
    {
        get { return LayerManager.Instance; }
    }

    /// <summary>
    /// A second LayerManager instance kept for UI layers, separate from LayerMgr.
    /// </summary>
    public static LayerManager UILayerMgr
    {
        get { return LayerManager.UILayerInstance; }
    }

    public static CameraEffectManager CameraEffectMgr
    {
        get { return CameraEffectManager.Instance; }
    }

    public static DataManager DataMgr
    {
        get { return DataManager.Instance; }
    }

    public static NewbieGuideManager GuideMgr
    {
        get { return NewbieGuideManager.Instance; }
    }

    public static NetworkManager NetworkMgr
    {
        get { return NetworkManager.Instance; }
    }

    /// <summary>
    /// 获取对话界面
    /// </summary>
    /// <returns></returns>
    public static Tips_ComfirmForm GetDialog()
    {
        // The panel is opened on every call; only the form lookup is cached.
        GUIMgr.OpenPanelView("Tips_ComfirmForm", string.Empty);
        if (m_ComfirmDialog == null)
        {
            m_ComfirmDialog = GUIMgr.UIFormList["Tips_ComfirmForm"];
        }

        // GetComponent returns null if the form has no Tips_ComfirmForm, which is why the Show
        // helpers check for null and return false.
        return m_ComfirmDialog.DisplayObject.GetComponent<Tips_ComfirmForm>();
    }

    /// <summary>
    /// 显示确定对话框
    /// </summary>
	public static bool ShowOkDialog(string ShowInfo, string TitleInfo = "", bool isShowItem = false, string OKInfo = "确认", Tips_ComfirmForm.FunctionCallback Comfirmcb = null)
    {
        Tips_ComfirmForm com = GetDialog();
        if (com != null)
            return com.ShowOkDialog(ShowInfo, TitleInfo, isShowItem, OKInfo, Comfirmcb);
        return false;
    }

	/// <summary>
	/// 显示确定取消对话框
	/// </summary>
	public static bool ShowOkRoNoDialog(string ShowInfo, string TitleInfo = "", bool isShowItem = false, string OKInfo = "确认", string NoInfo = "取消", Tips_ComfirmForm.FunctionCallback Comfirmcb = null, Tips_ComfirmForm.FunctionCallback Cancelcb = null)
	{
		Tips_ComfirmForm com = GetDialog();
		if (com != null)
            return com.ShowOkAndCancelDialog(ShowInfo, TitleInfo, isShowItem, OKInfo, NoInfo, Comfirmcb, Cancelcb);
		return false;
	}

    public static int RandomRange(int min, int max)
    {
        // Reseeds Unity's shared generator with the current millisecond (0 to 999) on each call,
        // so two calls in the same millisecond with the same range return the same value, and
        // other users of Random are reseeded too; for ints the max is exclusive, so Range(0, 10)
        // gives 0 to 9.
        UnityEngine.Random.seed = DateTime.Now.Millisecond;
        return UnityEngine.Random.Range(min, max);
    }
}

public class Main : MonoBehaviour
{
    public delegate void OnFightInitFinishHandler();
    /// <summary>
    /// Raised by WaitTime after a fight has been set up.
    /// </summary>
    public event OnFightInitFinishHandler OnFightInitFinished;

    float m_GameStartTime;
    float m_GameCurTime;
    float m_GameLastTime;

    static Main m_Instance;

    public static Main Instance
    {
        get
        {
            if (m_Instance == null)
            {
                m_Instance = UnityEngine.Object.FindObjectOfType(typeof(Main)) as Main;
            }
            return m_Instance;
        }
    }

    // Use this for initialization
    void Start()
    {
        try
        {
            Application.targetFrameRate = 60;
            //后台运行
            Application.runInBackground = true;
			//不销毁
            GameObject.DontDestroyOnLoad(gameObject);
			//关闭FPS
            GetComponent<FPS>().enabled = false;
            // Only UnityException is caught here, so other exception types thrown during setup are
            // not handled.
            InitGame();
        }
        catch (UnityException exp)
        {
            Debug.LogException(exp);
        }
    }

    void OnApplicationQuit()
    {
        // Quitting, pausing and the Escape or Menu keys all save through the same call.
        Global.DataMgr.UserData.SaveData();
    }

    void Destory()
    {
        CancelInvoke();
    }

    /// <summary>
    /// 初始化管理器
    /// </summary>
    /// <returns></returns>
    public bool InitMgr()
    {
        try
        {
            // These getters create their objects, so the checks also force creation in this order,
            // with MainCamera before UICamera and before anything that reads it.
            if (Global.MainCamera == null)
                return false;

            if (Global.UICamera == null)
                return false;

            if (Global.DataMgr == null)
                return false;

            if (Global.LayerMgr == null)
                return false;

            if (Global.SceneMgr == null)
                return false;

            if (Global.CharacterMgr == null)
                return false;

            if (Global.PlotMgr == null)
                return false;

            if (Global.GuideMgr == null)
                return false;

            if (Global.NetworkMgr == null)
                return false;
        }
        catch (System.Exception e)
        {
            Debug.Log(e);
            // Any exception makes GameInit skip all the remaining setup, including login.
            return false;
        }
        return true;
    }

    void InitGame()
    {
        StartCoroutine(GameInit());
    }

    IEnumerator GameInit()
    {
        if (InitMgr())
        {
            ResetResolution(ConstPreference.GAME_SCREEN_WIDTH, ConstPreference.GAME_SCREEN_HEIGHT);
            // Data loading must finish before layers, music and GUI are created, since the music
            // setting is read from loaded data.
            yield return StartCoroutine(Global.DataMgr.Init());
            Global.LayerMgr.CreateDefaultLayers();
            Global.UILayerMgr.CreateDefaultUILayers();
            Global.AudioMgr.PlayDefaultBGM();
            Global.CurState = GameState.DoNothing;
            Global.GUIMgr.InitGUI();

            // Login is sent last, once the GUI exists.
            Global.NetworkMgr.Send_Login();
        }
    }

    public void ResetResolution(int X, int Y)
    {
        float ScreenY = Y;
        try
        {
            // Width stays X and the height grows to match the device aspect; for example, with
            // X=960 and Y=640 (ratio 1.5) on a 1024x768 screen (ratio 1.333), ScreenY = floor(960
            // / 1.333) = 720, while a 1.6 screen keeps 640.
            float nRefRatio = X * 1.0f / Y;
            float nRealRatio = Screen.width * 1.0f / Screen.height;
            if (nRefRatio > nRealRatio)
            {
                ScreenY = Mathf.FloorToInt(X / nRealRatio);
            }
            else
            {
                ScreenY = Y;
            }

			// All three cameras share a fixed orthographic size of 520, whatever ScreenY works out
			// to be.
			Global.MainCamera.orthographicSize = 520f;
            Global.UICamera.orthographicSize = Global.MainCamera.orthographicSize;
            Global.MaskUICamera.orthographicSize = Global.MainCamera.orthographicSize;
            Global.MaskUICamera.enabled = false;
            Screen.SetResolution(X, (int)ScreenY, true);
        }
        catch (UnityException exp)
        {
            Debug.LogException(exp);
        }
    }


    void WaitLoading()
    {
        Global.MainPlayerMgr.IsOpenMove = false;
        StartCoroutine(WaitTime());
    }

    IEnumerator WaitTime()
    {
        // yield return 1 waits one frame before freezing time.
        yield return 1;
        Time.timeScale = 0;
        yield return new WaitForSeconds(1);
        Time.timeScale = 1;

        // The null check avoids an exception when nothing has subscribed.
        if (OnFightInitFinished != null)
        {
            OnFightInitFinished();
        }
    }

    // Update is called once per frame
    void Update()
    {
        switch(Global.CurState) {
        case GameState.DoNothing:
            break;
        case GameState.GameStart:
            m_GameStartTime = Time.realtimeSinceStartup;

            //创建关卡
            Global.SceneMgr.CreateDefaultScene();
            // Normal mode starts the loop round at the current scene level id; other modes start
            // at 1.
            Global.CharacterMgr.LoopRound = Global.CharacterMgr.IsNormalMode ? Global.DataMgr.UserData.CurSceneLevelID : 1;
            //创建主角
            Global.MainPlayerMgr.CreateMainPlayer();
            // Switched before WaitLoading, so the next frame runs the Gaming branch and the scene
            // is not built twice.
            Global.CurState = GameState.Gaming;

            WaitLoading();
            break;
        case GameState.Gaming:
            // Managers update in a fixed order: layers, player, characters, effects, then the
            // camera shake timer.
            Global.LayerMgr.Update();
            Global.MainPlayerMgr.Update();
            Global.CharacterMgr.Update();
            Global.EffectMgr.Update();
            Global.CameraEffectMgr.Update();
            // Reset every Gaming frame, so a timeScale of 0 set elsewhere lasts at most one frame
            // while in this state.
            Time.timeScale = 1;
            break;
        case GameState.GamePause:
            Time.timeScale = 0;
            break;
        case GameState.GameOver:
            // Switching to pause first means the result or relive form opens only once.
            Global.CurState = GameState.GamePause;
            // With no relive time left the result form opens; otherwise the relive prompt does.
            if (Global.CharacterMgr.CurSceneReliveTime <= 0)
            {
                Global.GUIMgr.OpenResultForm();
            }
            else
            {
                Global.GUIMgr.OpenPanelView("Tips_ReliveForm", string.Empty);
            }
            // Cancels any pending Invoke calls on this component.
            CancelInvoke();
            break;
        case GameState.GameRestart:
            Global.SceneMgr.CleanScene();
            Global.CharacterMgr.CleanAll();
            Global.MainPlayerMgr.CleanAll();

            Time.timeScale = 1;
            Global.CurState = GameState.DoNothing;
            break;
        case GameState.GameClearData:
            Global.CurState = GameState.DoNothing;
            Global.CharacterMgr.OnRestart();
            CancelInvoke();
            break;
        default:
            break;
        }

        // The Escape and Menu keys only save data; they do not quit or pause.
        if (Input.GetKeyDown(KeyCode.Escape))
        {
            Global.DataMgr.UserData.SaveData();
        }

        if (Input.GetKeyDown(KeyCode.Menu))
        {
            Global.DataMgr.UserData.SaveData();
        }
    }

    void OnApplicationPause()
    {
        Global.DataMgr.UserData.SaveData();
    }

    //重新来过
    public void EnterFightGame()
    {
        // Cleanup happens here, and setting GameStart makes the next Update build the scene and
        // the player.
        Global.SceneMgr.CleanScene();
        Global.CharacterMgr.CleanAll();
        Global.MainPlayerMgr.CleanAll();

        Time.timeScale = 1;
        Global.GUIMgr.OpenPanelView("FightForm", string.Empty);
        Global.GUIMgr.OpenPanelView("Tips_LoadingForm", string.Empty);
        Global.CurState = GameState.GameStart;
    }
}
