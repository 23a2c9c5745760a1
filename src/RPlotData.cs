/// <summary>
/// A row of the plot table (Data/Plot): line _SpeakOrder (from 1) of plot group _GroupID of stage
/// _SceneID. Speaker 100 is the guide girl, 101 to 103 the heroes in use, others a name index.
/// </summary>
public class RPlotData
{
    public int _ID;
    public ushort _SceneID;
    public ushort _GroupID;
    public int _SpeakOrder;
    public int _SpeakerID;
    public string _SpeakContent;
}
