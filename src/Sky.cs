using UnityEngine;

/// <summary>
/// The sky over the fight's background, scrolling like it at its own speed.
/// </summary>
public class Sky : Scene
{
    public Sky(ushort id, float scrollSpeed) : base(id, scrollSpeed, "Sky", LayerType.MIDDLE_SCENE_LAYER)
    {
    }

    public void ChangeSky(ushort id)
    {
        ChangeScene(id);
    }
}
