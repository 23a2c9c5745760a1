using System.Collections.Generic;
using ProtoBuf;

namespace GameServer.Pack
{
    /// <summary>
    /// One page of the server's notices.
    /// </summary>
    [ProtoContract]
    public class RspNoticePack
    {
        [ProtoMember(1)]
        public List<NoticeData> NoticeDataList = new List<NoticeData>();
    }
}
