/// <summary>
/// Plot group ids (RPlotData._GroupID) of a stage.
/// </summary>
public enum EPlotType
{
    // Dialog shown when a fight has loaded.
    PLOT_FIGHT_INIT = 1,
}
