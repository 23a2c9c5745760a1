/*
 * Protobuf contract for one stage's results; ProtoMember numbers identify the fields on the wire,
 * so renumbering one breaks decoding of what the server sends.
 */
using ProtoBuf;

namespace GameServer.Pack
{
    /// <summary>
    /// One stage's results inside RspUserPack.
    /// </summary>
    [ProtoContract]
    public class RspSceneLevelPack
    {
        [ProtoMember(1)]
        public int _CurFightGold;
        [ProtoMember(2)]
        public int _KilledNum;
        [ProtoMember(3)]
        public int _State;
        [ProtoMember(4)]
        public int _CurScore;
        [ProtoMember(5)]
        public int _LevelAssess;
    }
}
