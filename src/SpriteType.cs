/// <summary>
/// Kind of a scene sprite. Its name is also the GameObject tag, so ConstString.TAG_TYPE_* match these
/// names.
/// </summary>
public enum SpriteType
{
    Character = 0,
    Hero,
    Pet,
    Monster,
    Boss,
    Missile,
    Bullet,
    PlayerBullet,
    PetBullet,
    MonsterBullet,
    Item,
}
