/// <summary>
/// Index of a layer in LayerManager's list: ten scene layers from the farthest background (0) to
/// the nearest (9), then four UI layers (10 to 13). The name is also the sorting layer name.
/// </summary>
public enum LayerType
{
    NULL_LAYER = -1,
    FARER_SCENE_LAYER = 0,
    FAR_SCENE_LAYER,
    MIDDLE_SCENE_LAYER,
    NEAR_SCENE_LAYER,
    NPC_LAYER,
    NPC_BULLET_LAYER,
    CHARACTER_LAYER,
    CHARACTER_BULLET_LAYER,
    EFFECT_LAYER,
    FRONT_SCENE_LAYER,
    UI_LAYER = 10,
    UITIPS_LAYER,
    UIGUIDE_LAYER,
    UI_TOP_LAYER,
}
