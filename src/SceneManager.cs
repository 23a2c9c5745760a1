/*
 * Builds and tears down the background. CreateDefaultScene puts a scene on the far layer, puts a
 * sky and four clouds on the middle layer and starts music 1. CleanScene destroys the scene,
 * empties both layers and switches to music 10. ChangeBGScene swaps the images of the existing
 * scene and sky, so CreateDefaultScene must have run first.
 */
using System.Collections;
using UnityEngine;

public class SceneManager
{

    private static SceneManager m_Instance;
    public Scene BGScene;
    public Sky BGSky;

    protected ArrayList m_ObjList;

    private SceneManager()
    {
        m_ObjList = new ArrayList();        
    }
    public static SceneManager Instance
    {
        get
        {
            if (m_Instance == null)
            {
                m_Instance = new SceneManager();
            }
            return m_Instance;
        }
    }
    public void Init()
    {
    }

    public void CleanScene()
    {
        // BGScene stays null until CreateDefaultScene has run.
        if (BGScene != null)
        {
            BGScene.DestoryObject();
        }
        Global.LayerMgr.GetLayer(LayerType.FARER_SCENE_LAYER).RemoveAll();
        Global.LayerMgr.GetLayer(LayerType.MIDDLE_SCENE_LAYER).RemoveAll();
        Global.AudioMgr.PlayBGM(10, 1f);
    }
    public void CreateDefaultScene()
    {
        if (Global.CharacterMgr.IsNormalMode)
        {
            // Integer Random.Range excludes its maximum, so the +1 lets every id from 1 to
            // MAX_SCENE_ROUND be picked; other modes always use 1.
            ushort id = (ushort)Random.Range(1, ConstPreference.MAX_SCENE_ROUND+1);
            BGScene = new Scene(id, 15f);
            BGSky = new Sky(id, 0.1f);
        }
        else
        {
            BGScene = new Scene(1, 15f);
            BGSky = new Sky(1, 0.1f);
        }
        Global.LayerMgr.GetLayer(LayerType.FARER_SCENE_LAYER).Add<Scene>(ref BGScene);
        Global.LayerMgr.GetLayer(LayerType.MIDDLE_SCENE_LAYER).Add<Sky>(ref BGSky);

        // The two 101 clouds are placed at fixed positions with their default settings.
        Cloud cloud = new Cloud(101, new Point(200,410));
        Global.LayerMgr.GetLayer(LayerType.MIDDLE_SCENE_LAYER).Add<Cloud>(ref cloud);
        cloud = new Cloud(101, new Point(-250, 430));
        Global.LayerMgr.GetLayer(LayerType.MIDDLE_SCENE_LAYER).Add<Cloud>(ref cloud);

        Global.AudioMgr.PlayBGM(1, 1f);

        // The two 102 clouds are stretched to double height, drawn at 30% alpha and scrolled
        // vertically at different speeds.
        cloud = new Cloud(102, new Point(-250, 430));
        cloud.DisplayObject.transform.localScale = new Vector3(1f, 2f, 0f);
        cloud.DisplayObject.GetComponent<SpriteRenderer>().color = new Color(1f, 1f, 1f, 0.3f);
        cloud.m_ScrollSpeed = 800f;
        cloud.m_IsScrollY = true;
        cloud.m_SplitLenX = 4f;
        cloud.m_SplitLenY = 2f;
        Global.LayerMgr.GetLayer(LayerType.MIDDLE_SCENE_LAYER).Add<Cloud>(ref cloud);

        cloud = new Cloud(102, new Point(-210, 230));
        cloud.DisplayObject.transform.localScale = new Vector3(1f, 2f, 0f);
        cloud.DisplayObject.GetComponent<SpriteRenderer>().color = new Color(1f, 1f, 1f, 0.3f);
        cloud.m_ScrollSpeed = 1200f;
        cloud.m_IsScrollY = true;
        cloud.m_SplitLenX = 6f;
        cloud.m_SplitLenY = 2f;
        Global.LayerMgr.GetLayer(LayerType.MIDDLE_SCENE_LAYER).Add<Cloud>(ref cloud);
    }
    public void ChangeBGScene(ushort id)
    {
        BGScene.ChangeScene(id);
        BGSky.ChangeSky(id);
    }

}
