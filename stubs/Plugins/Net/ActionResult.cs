// Stands in for the game-server client SDK's ActionResult: the named string fields of one answer.
public class ActionResult : ActionParam
{
}
