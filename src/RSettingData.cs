/// <summary>
/// The player's settings: defaults from the setting table (Data/Setting), overridden by
/// PlayerPrefs.
/// </summary>
public class RSettingData
{
    public string Version;
    public int IsOpenBGM;    //1 开启
    public int IsPlotClose;  //1 关闭剧情
    public float Volume;     //0..1
}
