/// <summary>
/// Gem kinds. Gem01..Gem04 (0..3) are the attack gems and index explodePrefabs, rtBases and heroes;
/// Gem05 gives a shield, Gem06 heals the fence, Gem09..Gem12 are the breakable pieces.
/// </summary>
public enum MatchValue
{
    Gem01,
    Gem02,
    Gem03,
    Gem04,
    Gem05,
    Gem06,
    Gem07,
    Gem08,
    Gem09,
    Gem10,
    Gem11,
    Gem12,
    None
}
