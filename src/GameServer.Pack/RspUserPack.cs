/*
 * Protobuf contract for the whole user record: currencies, progress, reward flags and lists of
 * owned heroes, items, stage results and equipment levels. Each list starts empty, so a message
 * with no entries for it still leaves a non-null list.
 */
using System.Collections.Generic;
using ProtoBuf;

namespace GameServer.Pack
{
    /// <summary>
    /// The user record the server sends for UserInfo.
    /// Scene levels and equipment are in the client's own order (see RUserData).
    /// </summary>
    [ProtoContract]
    public class RspUserPack
    {
        [ProtoMember(1)]
        public int _UserId;
        [ProtoMember(2)]
        public int _Gold;
        [ProtoMember(3)]
        public int _Diamond;
        [ProtoMember(4)]
        public int _MaxScore;
        [ProtoMember(5)]
        public int _BoomNum;
        [ProtoMember(6)]
        public int _CurNewbieGuideID;
        [ProtoMember(7)]
        public int _CurMaxSceneLevelID;
        [ProtoMember(8)]
        public bool _IsGetTodayReward;
        [ProtoMember(9)]
        public int _RewardIndex;
        [ProtoMember(10)]
        public bool _IsGetTodaySurpriseReward;
        [ProtoMember(11)]
        public int _GetSurpriseRewardTimes;
        [ProtoMember(12)]
        public int _LimitGiftGetCounts;
        /// <summary>
        /// Ids and levels are ushort, so each one must lie in 0 to 65535.
        /// </summary>
        [ProtoMember(13)]
        public List<ushort> _OwnHeroIDList = new List<ushort>();
        [ProtoMember(14)]
        public List<ushort> _OwnHeroLvList = new List<ushort>();
        [ProtoMember(15)]
        public List<ushort> _InUseHeroIDList = new List<ushort>();
        [ProtoMember(16)]
        public List<ushort> _OwnItemIDList = new List<ushort>();
        /// <summary>
        /// An entry carries no stage id of its own, so a stage is matched only by its place in this
        /// list.
        /// </summary>
        [ProtoMember(17)]
        public List<RspSceneLevelPack> _SceneLvList = new List<RspSceneLevelPack>();
        [ProtoMember(18)]
        public List<RspEquipmentPack> _EquipmentList = new List<RspEquipmentPack>();
    }
}
