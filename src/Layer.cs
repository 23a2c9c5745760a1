using System.Collections;
using UnityEngine;

/// <summary>
/// One display layer: a GameObject put under a camera, holding the SpriteObjects it updates.
/// </summary>
public class Layer
{
    public ArrayList ObjectList = new ArrayList();   //层内对象
    private GameObject m_DisplayObject;
    private float m_Depth;                            //层的深度

    /// <summary>
    /// index is the layer's number (its LayerType), z its distance from the camera and depth
    /// the room it has on the z axis.
    /// </summary>
    public Layer(int index, float z, float depth)
    {
        m_Depth = depth;
        m_DisplayObject = new GameObject(((LayerType)index).ToString());
        m_DisplayObject.transform.localPosition = new Vector3(0f, 0f, z);
    }

    public GameObject DisplayObject
    {
        get { return m_DisplayObject; }
    }

    public float Depth
    {
        get { return m_Depth; }
    }

    /// <summary>
    /// Adds the object to the layer's list and its display object under the layer, keeping
    /// its position on the screen.
    /// </summary>
    public void Add<T>(ref T obj) where T : SpriteObject
    {
        if (obj == null) return;
        if (!ObjectList.Contains(obj))
        {
            ObjectList.Add(obj);
        }
        if (obj.DisplayObject != null)
        {
            obj.DisplayObject.transform.parent = m_DisplayObject.transform;
        }
    }

    /// <summary>
    /// Only puts the display object under the layer, at its own local place; the layer does
    /// not update it.
    /// </summary>
    public void AddAsChild<T>(T obj) where T : SpriteObject
    {
        if (obj == null) return;
        AddChildObject(obj.DisplayObject);
    }

    public void AddAsChild(MGObject obj)
    {
        if (obj == null) return;
        AddChildObject(obj.DisplayObject);
    }

    private void AddChildObject(GameObject child)
    {
        if (child == null) return;
        child.transform.SetParent(m_DisplayObject.transform, false);
    }

    public void Remove(SpriteObject obj)
    {
        ObjectList.Remove(obj);
    }

    /// <summary>
    /// Destroys every object of the layer and empties it.
    /// </summary>
    public void RemoveAll()
    {
        object[] objs = ObjectList.ToArray();
        ObjectList.Clear();
        foreach (object o in objs)
        {
            SpriteObject obj = o as SpriteObject;
            if (obj.DisplayObject != null)
            {
                obj.DestoryObject();
            }
        }
    }

    /// <summary>
    /// Updates the live objects, then destroys and drops the dead ones.
    /// </summary>
    public void Update()
    {
        if (ObjectList.Count == 0) return;
        object[] objs = ObjectList.ToArray();
        foreach (object o in objs)
        {
            SpriteObject obj = o as SpriteObject;
            if (obj.IsLive)
            {
                obj.Update();
            }
            if (!obj.IsLive)
            {
                ObjectList.Remove(obj);
                if (obj.DisplayObject != null)
                {
                    obj.DestoryObject();
                }
            }
        }
    }
}
