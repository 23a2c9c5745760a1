/// <summary>
/// A row of the newbie guide table (Data/Guide): one GuideState step.
/// </summary>
public class RGuideData
{
    public int _ID;
    public string _Name;
    public string _Content;
}
