/*
 * Builds a pet character from the Role prefab named Pet plus its three-digit ID, with its
 * Following component disabled until SetFollowingParam attaches it to a target and gives it a
 * bullet emitter.
 */
using UnityEngine;


public class Pet : Character 
{
    #region data members
    protected Following following;
    #endregion
    #region member methods

    public Pet() { }
    public Pet(ushort id, float teamAddition = 1) 
    {
        // An ID of 0 leaves the pet without a display object.
        if (id <= 0)
        {
            return;
        }
        m_ID = id;
        m_BelongLayer = LayerType.CHARACTER_LAYER;
        m_Type = SpriteType.Pet;
        m_AtkAddition = teamAddition;

        // ID 7 gives "Pet007".
        m_Name = string.Format("Pet{0:D3}", id);
        InitPetObject();    
    }

    void InitPetObject()
    {
         //实例化生物游戏控件;
        m_DisplayObject =
            Object.Instantiate(Resources.Load(PER_DIR + "Role/" + m_Name, typeof(GameObject))) as GameObject;

        following = m_DisplayObject.transform.GetComponent<Following>();
        following.enabled = false;

    }

    public void SetFollowingParam(GameObject followtarget, Point offset)
    {
        following.enabled = true;
        following.followTarget = followtarget.transform;
        following.offset = new Vector3(offset.x, offset.y, 0);

        // The emitter group is 3000 plus the pet ID, so pet 5 uses 3005, firing PetBullet sprites
        // with the pet's multipliers and the x offset.
        AddBulletEmitter(
            (ushort)(3000 + m_ID), m_AtkAddition, m_AtkSpeedAddition, 0, SpriteType.PetBullet, (int)offset.x);
    }
    #endregion
}
