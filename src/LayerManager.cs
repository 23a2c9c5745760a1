/*
 * Builds and holds the ordered list of display layers. One manager instance creates ten world
 * layers under the main camera, and another creates four UI layers under the UI root. Both append
 * to one static list, so a layer's position in that list is the index GetLayer(LayerType) looks
 * up. Each group's Z positions are spread across its camera's clip range, measured when the
 * instance is made. The manager also sweeps the NPC layers for game-wide effects and forwards
 * Update to every layer in list order.
 */
using System.Collections;
using UnityEngine;
using System.Collections.Generic;
public class LayerManager
{
    /// <summary>
    /// Each count sizes its creation loop and sets the Z spacing for its group.
    /// </summary>
    public const int DEFAULT_LAYER_NUM = 10;        // 此LayerMgr管理的Layer数目   
    public const int DEFAULT_UILAYER_NUM = 4;        // UILayerMgr管理的Layer数目   
    //单例
    private static LayerManager m_Instance = null;
    private static LayerManager m_UIInstance = null;
    private Layer m_UILayer = null;
    private Layer m_UITipsLayer = null;
    /// <summary>
    /// 相机Z轴上的可视距离
    /// </summary>
    private float m_CameraDepth = 1000.0f;
    /// <summary>
    /// Fallback depths, kept when the matching camera is null at construction.
    /// </summary>
    private float m_UICameraDepth = 100.0f;
    /// <summary>
    /// Static, so the world and UI instances share this one list.
    /// </summary>
    private static System.Collections.ArrayList m_LayerList = new ArrayList();

    private LayerManager(bool isUI)
    {
        if (isUI)
        {
            UnityEngine.Camera activeCamera = Global.UICamera;
            if (activeCamera != null)
            {
                // The camera's z cancels out, leaving far minus near. For example, near 0.3 and
                // far 1000 give 999.7. The value is measured only once, when the instance is made.
                float depth = activeCamera.farClipPlane + activeCamera.transform.position.z;
                float near = activeCamera.nearClipPlane + activeCamera.transform.position.z;
                m_UICameraDepth = depth - near;
            }
        }
        else
        {
            if (Camera.main != null)
            {
                float depth = Camera.main.farClipPlane + Camera.main.transform.position.z;
                float near = Camera.main.nearClipPlane + Camera.main.transform.position.z;
                m_CameraDepth = depth - near;
            }
        }
    }
	
    public static LayerManager Instance
    {
        get
        {
            if (m_Instance == null)
            {
                m_Instance = new LayerManager(false);
            }
            return m_Instance;
        }
    }

    public static LayerManager UILayerInstance
    {
        get
        {
            if (m_UIInstance == null)
            {
                m_UIInstance = new LayerManager(true);
            }
            return m_UIInstance;
        }
    }

    /// <summary>
    /// 取得某个层次的Z坐标
    /// </summary>
    /// <param name="tLayerIndex">层次序号</param>
    /// <returns>该层的Z坐标值</returns>
    private float LayerPositionZ(int tLayerIndex, bool isUILayer = false)
    {
        float DEPTH = 0.0f;
        int layerNum = 1;
        if (isUILayer)
        {
            DEPTH = m_UICameraDepth;
            layerNum = DEFAULT_UILAYER_NUM;
        }
        else
        {
            DEPTH = m_CameraDepth;
            layerNum = DEFAULT_LAYER_NUM;
        }
        // With the default depth of 1000 over 10 layers, index 0 gets 9*100+1 = 901 and index 9
        // gets 1. The UI case with depth 100 over 4 layers runs from 76 down to 1, so lower
        // indices sit farther from the camera.
        float fz = (layerNum - 1 - tLayerIndex) * DEPTH / layerNum + 1.0f;
        return fz;
    }

    public void CreateDefaultLayers()
    {
        Layer layer = null;

        for (int i = 0; i < DEFAULT_LAYER_NUM; i++)
        {
            layer = new Layer(i, this.LayerPositionZ(i, false), m_CameraDepth / (DEFAULT_LAYER_NUM + 1));
            layer.DisplayObject.transform.parent = Global.MainCamera.transform;
            Append(layer);
        }
		
    }

    public void CreateDefaultUILayers()
    {
        Layer layer = null;

        // The list indices continue at 10 through 13, after the world layers, while Z is computed
        // from the local index 0 to 3. This only lines up if CreateDefaultLayers has appended its
        // ten layers first.
        for (int i = DEFAULT_LAYER_NUM; i < DEFAULT_LAYER_NUM + DEFAULT_UILAYER_NUM; i++)
        {
            layer = new Layer(i, this.LayerPositionZ(i - DEFAULT_LAYER_NUM, true), m_UICameraDepth / (DEFAULT_UILAYER_NUM + 1));
            layer.DisplayObject.layer = 12;
            layer.DisplayObject.transform.parent = Global.UIRoot.transform;
            Append(layer);
        }
		
    }
	
    /**
     * 添加一个新层到当前所有层之上
     * 
     * @param tLayer
     */
    public void Append(Layer tlayer)
    {
        if (null != m_LayerList)
        {
            m_LayerList.Add(tlayer);
        }
    }
	
    /**
     * 取消一个层对象
     * 
     * @param tLayer
     */
    public void Remove(Layer tLayer)
    {
        if (null != m_LayerList)
        {
            m_LayerList.Remove(tLayer);
        }
    }
	
    /// <summary>
    /// 通过层额索引取得层对象
    /// </summary>
    public Layer GetLayer(int index)
    {
        // An out-of-range index returns null instead of throwing.
        if (index >= 0 && index < m_LayerList.Count)
        {
            return m_LayerList[index] as Layer;
        }
        else
        {
            return null;
        }
    }
	
    /// <summary>
    /// 得到某个层对象
    /// </summary>
    public Layer GetLayer(LayerType tLayerType)
    {
        return GetLayer((int)tLayerType);
    }

    public bool HasBossInScene()
    {
        System.Collections.ArrayList pObjectList = GetLayer(LayerType.NPC_LAYER).ObjectList;
        for (int i = 0; i < pObjectList.Count; i++)
        {
            if (pObjectList[i] is Boss)
            {
                return true;
            }
        }
        return false;
    }

    public void KillAllMonster()
    {
        System.Collections.ArrayList pObjectList = GetLayer(LayerType.NPC_LAYER).ObjectList;
        for (int i = 0; i < pObjectList.Count; i++)
        {
            // Bosses are checked first and lose 20% of MaxHP, floored: MaxHP 1000 loses 200 and
            // MaxHP 7 loses 1. Other monsters drop straight to 0 HP, and any other object is
            // skipped.
            if (pObjectList[i] is Boss)
            {
                Boss mBoss = (pObjectList[i] as Boss);
                mBoss.HP -= Mathf.FloorToInt(mBoss.MaxHP * 0.2f);
            }
            else if (pObjectList[i] is Monster)
            {
                (pObjectList[i] as Monster).HP = 0;
            }
        }
    }

    public void KillAllBullet()
    {
        System.Collections.ArrayList pObjectList = GetLayer(LayerType.NPC_BULLET_LAYER).ObjectList;
        Bullet mBullet  = null;
        for (int i = 0; i < pObjectList.Count; i++)
        {
            // Each sprite on the NPC bullet layer gets an Item placed at its screen position on
            // the character bullet layer, and is then flagged as not live.
            if (pObjectList[i] is SpriteObject)
            {
                mBullet = pObjectList[i] as Bullet;
                Item mItem = new Item(1003);
                mItem.ScreenPos = mBullet.ScreenPos;
                Global.LayerMgr.GetLayer(LayerType.CHARACTER_BULLET_LAYER).Add(ref mItem);
                mBullet.IsLive = false;
            }
        }
    }
    /// <summary>
    /// 更新
    /// </summary>
    public void Update()
    {
        if (null == m_LayerList)
        {
            return;
        }
        // Layers update in list order, so world layers update before UI layers.
        foreach (Layer _layer in m_LayerList)
        {
            _layer.Update();
        }
    }
}
