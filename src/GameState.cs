/// <summary>
/// Game flow state read by Main.Update every frame. DoNothing is the default of Global.CurState.
/// </summary>
public enum GameState
{
    DoNothing = 0,
    GameStart,
    Gaming,
    GamePause,
    GameOver,
    GameRestart,
    GameClearData,
}
