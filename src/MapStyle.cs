/// <summary>
/// Map styles. Each pack's styles are contiguous, in pack order; the int value is the index that
/// SaveManager keeps as the last completed style. Win and Grass belong to no pack.
/// </summary>
public enum MapStyle
{
    // Pack 1
    AttackOnTitans = 0,
    Naruto,
    Pokemon,
    VampireKnight,
    FairyTail,
    OnePunchMan,
    Dragonball,
    TokyoGhoul,
    OnePiece,
    FullMetal,

    // Pack 2
    Bleach,
    SamuraiChamploo,
    Beelzebub,
    Monogatari,
    Clannad,
    KurokoBasketball,
    Durarara,
    SkullGirls,
    Gintama,
    Eyes,

    Win,
    Grass
}
