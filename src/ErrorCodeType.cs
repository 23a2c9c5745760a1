/// <summary>
/// The resultStatus the game server answers. 0 means the action succeeded.
/// </summary>
public enum ErrorCodeType
{
    OK = 0,
}
