/*
 * Spawns a one-off drop: Draping rolls down the drop group's entries against a running percentage
 * and creates the first winning entry's items, one per frame, at targetPoint. The object destroys
 * itself after m_DestoryTime hundredths of a second.
 */
using UnityEngine;
using System.Collections;
using System.Collections.Generic;

public class ItemEmitter : MonoBehaviour
{
    public ushort dropGroupID;

    public Point targetPoint;

    //生命周期：掉落动作结束后O.2秒会dispose
    public int m_DestoryTime = 20;     

    void Awake()
    {

    }

    void OnEnable()
    {
        // The default of 20 gives 0.2 s, and destroying the object also ends any spawning
        // coroutine still running on it.
        Invoke("DestorySelf", m_DestoryTime * 0.01f);
    }

    void OnDisable()
    {
        CancelInvoke();
    }

    public void DestorySelf()
    {
        Destroy(gameObject);
    }

    public void Draping()
    {
        StartCoroutine(CreateDrapItem(dropGroupID, targetPoint));
    }

    //产生随机数，判断是否应该掉落
    private bool IsDrap(int percent)
    {
        // The int overload excludes 100, so the roll is 1..99 and a percent of 99 or more always
        // drops.
        int tt = Random.Range(1, 100);

        if (tt <= percent)
        {
            return true;
        }
        return false;

    }

    IEnumerator CreateDrapItem(ushort dropGroupID, Point target)
    {
        int curPercent = 0;

        ArrayList drapDataList = Global.DataMgr.GetDropListByGroupID(dropGroupID);

        if (drapDataList == null || drapDataList.Count == 0)
        {
            yield break;
        }

        foreach (RDropData data in drapDataList)
        {
            // Each entry rolls afresh against the running total, so percents 20 then 30 test
            // against 20 and then 50. The first hit spawns its items and ends the loop.
            curPercent += data._Percent;

            if (IsDrap(curPercent))
            {
                for (int i = 0; i < ConstPreference.Max_DropItem_Num; i++)
                {
                    ushort num = data._itemsNum[i];
                    while (num > 0)
                    {
                        Item tempItem = new Item(data._itemsID[i]);

                        yield return 1;

                        tempItem.ScreenPos = target;
                        Global.LayerMgr.GetLayer(LayerType.CHARACTER_BULLET_LAYER).Add(ref tempItem);                        

                        num--;
                    }
                }
                break;
            }
        }
    }

}
