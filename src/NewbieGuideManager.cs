/*
 * Drives the step-by-step newbie guide through one shared instance. It checks the player's current
 * guide step, wraps that step's target in a mask prefab that highlights it, and moves the target
 * to the mask camera's layer. Closing unwraps the target, advances the step and sends the new step
 * to the network manager. OpenGuide and CloseGuide must be paired for the same step and target,
 * since the mask object is held between the two calls.
 */
using UnityEngine;
using System.Collections.Generic;

/// <summary>
/// 新手引导管理器
/// </summary>
public class NewbieGuideManager
{

    private static NewbieGuideManager m_Instance;
    private UISprite m_LightSprite;
    private GameObject m_MaskObj;
    private Tips_MaskGuide m_TipsGuideForm;
    protected List<RGuideData> guideList;

    private NewbieGuideManager()
    {      
    }

    public static NewbieGuideManager Instance
    {
        get
        {
            if (m_Instance == null)
            {
                m_Instance = new NewbieGuideManager();
            }
            return m_Instance;
        }
    }

    public void Init()
    {
    }
    /// <summary>
    /// Starting moves the target to the MaskGUI layer and turns the mask camera on; ending turns
    /// the camera off and puts the target back on GUI.
    /// </summary>
    private void ChangeTargetLayer(Transform target, bool isStartGuide=true)
    {
        if (isStartGuide)
        {
            target.gameObject.layer = LayerMask.NameToLayer("MaskGUI");
            target.gameObject.SetActive(true);
            Global.MaskUICamera.enabled = true;
        }
        else
        {
            Global.MaskUICamera.enabled = false;
            target.gameObject.layer = LayerMask.NameToLayer("GUI");
        }
    }
    public bool IsCanOpen(GuideState state)
    {
        return IsCanOpen((int)state);
    }
    public bool IsCanOpen(int id)
    {
        // Only the current step can open, and nothing opens once the guide is over.
        if (Global.DataMgr.UserData.IsNewGuideOver || id != Global.DataMgr.UserData.CurNewbieGuideID)
        {
            return false;
        }
        return true;
    }
    public void OpenGuide(GuideState state,Transform target)
    {
        OpenGuide((int)state, target);
    }
    public void OpenGuide(int id, Transform target)
    {
        if (Global.DataMgr.UserData.IsNewGuideOver)
        {
            return;
        }
        if (id != Global.DataMgr.UserData.CurNewbieGuideID)
        {
            return;
        }
        AddMaskBg(target);
        if (id<ConstString.NEWBIE_GUIDE_CONTENTS.Length && !string.IsNullOrEmpty(ConstString.NEWBIE_GUIDE_CONTENTS[id]))
        {
            OpenDialog(id);
        }
    }
    
    public void CloseGuide(GuideState state, Transform target)
    {
        CloseGuide((int)state, target);
    }
    public void CloseGuide(int id, Transform target)
    {
        if (Global.DataMgr.UserData.IsNewGuideOver)
        {
            return;
        }
        if (id != Global.DataMgr.UserData.CurNewbieGuideID)
        {
            return;
        }
        RemoveMaskBg(target);
        // The step advances only after the mask is removed, and the new value is sent to the
        // network manager.
        Global.DataMgr.UserData.CurNewbieGuideID++;
        Global.NetworkMgr.Send_UpdateGuideID(Global.DataMgr.UserData.CurNewbieGuideID, null);
    }
    private void OpenDialog(int id)
    {
        m_TipsGuideForm = m_MaskObj.GetComponent<Tips_MaskGuide>();
        m_TipsGuideForm.UpdateGuideDialog(id);
    }
    private void AddMaskBg(Transform target)
    {
        int sizeX = 0;
        int sizeY = 0;
        m_MaskObj = Object.Instantiate(Resources.Load("Prefabs/GUI/Tips_MaskGuide", typeof(GameObject))) as GameObject;
        // Without a BoxCollider the sizes stay 0 and the light keeps its prefab size; a 200 by 80
        // collider gives a 240 by 120 light.
        BoxCollider targetCollider = target.GetComponent<BoxCollider>();
        if ( targetCollider!= null)
        {
            sizeX = (int)targetCollider.size.x+40;
            sizeY = (int)targetCollider.size.y+40;
        }
        target.gameObject.SetActive(false);
        m_LightSprite = m_MaskObj.transform.FindChild("light").GetComponent<UISprite>();
        m_LightSprite.width = sizeX == 0 ? m_LightSprite.width : sizeX;
        m_LightSprite.height = sizeY == 0 ? m_LightSprite.height : sizeY;

        // The target is moved under the mask before the light's position is read, so both sit in
        // the mask's local space.
        m_MaskObj.transform.parent = target.parent;
        target.parent = m_MaskObj.transform;
        m_LightSprite.transform.localPosition = target.localPosition;

        ChangeTargetLayer(target);
    }
    private void RemoveMaskBg(Transform target)
    {
        ChangeTargetLayer(target, false);
        // Moves the target back to the mask's parent before the mask is destroyed, so the target
        // is not destroyed along with it.
        target.parent = target.parent.parent;
        
        if (m_MaskObj != null)
        {
            Object.Destroy(m_MaskObj);
        }
    }

}
