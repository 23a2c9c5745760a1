/// <summary>
/// Effect currently played by CameraEffectManager.
/// </summary>
public enum CameraEffectType
{
    NoEffect = 0,
    ShakeEffect,
}
