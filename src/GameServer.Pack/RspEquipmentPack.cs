using ProtoBuf;

namespace GameServer.Pack
{
    /// <summary>
    /// One equipment slot's level inside RspUserPack.
    /// </summary>
    [ProtoContract]
    public class RspEquipmentPack
    {
        [ProtoMember(1)]
        public int _Level;
    }
}
