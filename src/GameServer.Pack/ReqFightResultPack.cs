using ProtoBuf;

namespace GameServer.Pack
{
    /// <summary>
    /// What the client reports after a fight. _FightType 0 is a stage fight, 1 a score run.
    /// </summary>
    [ProtoContract]
    public class ReqFightResultPack
    {
        [ProtoMember(1)]
        public byte _FightType;
        [ProtoMember(2)]
        public byte _FightResult;
        [ProtoMember(3)]
        public int _GetGold;
        [ProtoMember(4)]
        public int _CurScene_LevelID;
        [ProtoMember(5)]
        public int _CurScene_FightGold;
        [ProtoMember(6)]
        public int _CurScene_Score;
        [ProtoMember(7)]
        public int _CurScene_KilledNum;
        [ProtoMember(8)]
        public int _CurScene_MaxMonsterNum;
        [ProtoMember(9)]
        public int _BoomUsedNum;
    }
}
