/*
 * MonoBehaviour holding one public UITutorial reference, which Unity serializes and shows in the
 * Inspector.
 */
using UnityEngine;
using DG.Tweening;

public class HandTutorial : MonoBehaviour
{

    public UITutorial _tutController;
}
