/*
 * Keeps a monster's health bar over it. Every frame this object is placed 60 units above the
 * monster's display object. The slider is shown once HPpercent drops below 1 and then mirrors that
 * value. The bar is destroyed when the monster is no longer alive.
 */
using UnityEngine;
/// <summary>
/// 怪物血条更新脚本
/// </summary>
public class HPBarFollow : MonoBehaviour
{
    public Monster targetMonster;

    Transform m_Trans;

    public GameObject SliderObj;
    public UISlider HpSlider;

    void Start()
    {
        m_Trans = this.transform;
        SliderObj.SetActive(false);
    }


    void FollowTarget()
    {
        if (targetMonster.DisplayObject == null)
        {
            return;
        }
        Vector3 temp = targetMonster.DisplayObject.transform.localPosition;
        temp.y += 60;
        temp.z = 0;
        m_Trans.localPosition = temp;
    }


    private void DestorySelf()
    {
        if (!targetMonster.IsLive)
        {
            Destroy(gameObject);
            targetMonster = null;
        }
    }
    private void UpdateHPShow()
    {
        if (SliderObj.activeInHierarchy)
        {
            if (HpSlider != null)
            {
                HpSlider.value = targetMonster.HPpercent;
            }
        }
        else
        {
            // The bar stays hidden while the monster is at full health.
            if (targetMonster.HPpercent < 1)
            {
                SliderObj.SetActive(true);
            }
        }
    }

    void Update()
    {
        FollowTarget();
        UpdateHPShow();
        // This runs last, so the final frame still moves and updates the bar.
        DestorySelf();
    }
}
