using UnityEngine;

public static class Constant
{
    // Anchored offset of the heal and shield effects under a fence.
    public static readonly Vector2 FenceEfxOffset = Vector2.zero;
    public const int MinimumMatches = 3;
    // Gem09..Gem12: the number of breakable piece prefabs.
    public const int MaximumBreakPieces = 4;
}
