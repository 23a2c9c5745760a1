using System.Collections.Generic;
using ProtoBuf;

namespace GameServer.Pack
{
    /// <summary>
    /// One page of the rank list, best first, and the asking player's own rank and score.
    /// </summary>
    [ProtoContract]
    public class RspRankingPack
    {
        [ProtoMember(1)]
        public List<RankData> RankDataList = new List<RankData>();
        [ProtoMember(2)]
        public int MySelfRank;
        [ProtoMember(3)]
        public int MySelfScore;
    }
}
