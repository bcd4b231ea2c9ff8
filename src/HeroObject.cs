/*
 * Holds the scene references HeroBase.SetSlot copies: the Spine skeleton, the attack-point
 * transform and the skill effect prefab.
 */
using UnityEngine;
using Spine.Unity;

public class HeroObject : MonoBehaviour
{
    public SkeletonGraphic animator;
    public Transform atkPoint;
    public GameObject efxSkillPrefab;
}
