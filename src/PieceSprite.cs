/*
 * Pairs a name with a sprite in a serializable class that Unity can show and edit in the
 * Inspector.
 */
using System;
using UnityEngine;

[Serializable]
public class PieceSprite
{
	public string name;

	public Sprite sprite;
}
