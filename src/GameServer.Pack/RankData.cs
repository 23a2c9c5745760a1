using ProtoBuf;

namespace GameServer.Pack
{
    /// <summary>
    /// One row of RspRankingPack.
    /// </summary>
    [ProtoContract]
    public class RankData
    {
        [ProtoMember(1)]
        public string UserName;
        [ProtoMember(2)]
        public int Score;
    }
}
