/// <summary>
/// A step of the newbie guide, as the guide's lists hold it.
/// </summary>
public class RGuideData
{
}
