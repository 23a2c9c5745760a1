using ProtoBuf;

/// <summary>
/// One notice of RspNoticePack: its title and body.
/// </summary>
[ProtoContract]
public class NoticeData
{
    [ProtoMember(1)]
    public string Title;
    [ProtoMember(2)]
    public string Content;
}
