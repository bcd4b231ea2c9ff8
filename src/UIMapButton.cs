/*
 * Shows one map node as locked, playable or passed, following the current game mode. Start
 * subscribes to GameData.instance.currentMode. Each mode value reads this map's saved entry at
 * idxMap from the easy or hard list, turns on exactly one of the three state objects, and sets the
 * star objects. It enables the collider only when the entry is unlocked. The subscription is
 * disposed in OnDestroy, and IsMapUnlocked reads whichever entry the last mode value loaded.
 */
using System;
using TMPro;
using UniRx;
using UnityEngine;

public class UIMapButton : MonoBehaviour {

    [SerializeField]
    public int idxMap;

    [SerializeField]
    GameObject mapLocked;

    [SerializeField]
    GameObject mapNormal;

    [SerializeField]
    GameObject mapPassed;

    [SerializeField]
    TextMeshPro txtMapNumber1;

    [SerializeField]
    TextMeshPro txtMapNumber2;

    [SerializeField]
    GameObject star1;

    [SerializeField]
    GameObject star2;

    [SerializeField]
    GameObject star3;

    [SerializeField]
    Sprite spriteNormalPassed;

    [SerializeField]
    Sprite spriteHardPassed;

    /// <summary>
    /// The collider is enabled only for unlocked entries, so locked nodes cannot be hit.
    /// </summary>
    BoxCollider boxCollider;
    MapPrefs mapPrefs;
    IDisposable gameModeListener;

    void Awake () {
        boxCollider = GetComponent<BoxCollider> ();
    }

    void Start () {
        gameModeListener = GameData.instance.currentMode.Subscribe (SetUIMapButton);
    }

    void OnDestroy () {
        gameModeListener.Dispose ();
    }

    /// <summary>
    /// Reflects the entry loaded by the latest mode change, not a fresh read.
    /// </summary>
    public bool IsMapUnlocked {
        get {
            return mapPrefs.unlock == 1;
        }
    }

    /// <summary>
    /// Modes other than Easy and Hard leave the node unchanged.
    /// </summary>
    private void SetUIMapButton (GameMode gameMode) {
        if (gameMode == GameMode.Easy) {
            EasyButton ();
        } else if (gameMode == GameMode.Hard) {
            HardButton ();
        }
    }

    private void EasyButton () {
        mapPrefs = GamePlayerPrefs.MapPrefs[idxMap];

        // A locked non-boss entry still gets its passed sprite and number set, though only the
        // locked object is shown.
        if (mapPrefs.unlock == 0) {
            if (mapPrefs.boss == 0) {
                mapPassed.GetComponent<SpriteRenderer> ().sprite = spriteNormalPassed;
                if (txtMapNumber1 != null) {
                    txtMapNumber1.text = "" + mapPrefs.id;
                }
            }
            mapLocked.SetActive (true);
            mapNormal.SetActive (false);
            mapPassed.SetActive (false);
            boxCollider.enabled = false;

        } else {
            // An unlocked entry with zero stars is playable but not yet passed.
            if (mapPrefs.star == 0) {
                mapNormal.SetActive (true);
                mapLocked.SetActive (false);
                mapPassed.SetActive (false);
            } else {
                mapLocked.SetActive (false);
                mapNormal.SetActive (false);
                mapPassed.SetActive (true);

                // Boss maps keep their own passed sprite and get no number text.
                if (mapPrefs.boss == 0) {
                    mapPassed.GetComponent<SpriteRenderer> ().sprite = spriteNormalPassed;
                }
                if (mapPrefs.boss == 0 && txtMapNumber2 != null) {
                    txtMapNumber2.text = "" + mapPrefs.id;
                }

                // Stars 1 to 3 show that many star objects. Any other count leaves the stars as
                // they were.
                if (mapPrefs.star == 1) {
                    star1.SetActive (true);
                    star2.SetActive (false);
                    star3.SetActive (false);
                } else if (mapPrefs.star == 2) {
                    star1.SetActive (true);
                    star2.SetActive (true);
                    star3.SetActive (false);
                } else if (mapPrefs.star == 3) {
                    star1.SetActive (true);
                    star2.SetActive (true);
                    star3.SetActive (true);
                }

            }
            // Every unlocked entry is clickable, whether passed or not.
            boxCollider.enabled = true;
        }

    }

    private void HardButton () {

        // Hard mode reads from its own list, which is also indexed by idxMap.
        mapPrefs = GamePlayerPrefs.HardMapPrefs[idxMap];

        // Hard entries count only up to MapManager.instance.lastIndexMapPassed. With that at 4,
        // idxMap 5 is shown locked even if its hard entry has unlock 1.
        if (idxMap <= MapManager.instance.lastIndexMapPassed) {
            if (mapPrefs.unlock == 0) {
                if (mapPrefs.boss == 0) {
                    mapPassed.GetComponent<SpriteRenderer> ().sprite = spriteHardPassed;
                    if (txtMapNumber1 != null) {
                        txtMapNumber1.text = "" + mapPrefs.id;
                    }
                }
                mapLocked.SetActive (true);
                mapNormal.SetActive (false);
                mapPassed.SetActive (false);
                boxCollider.enabled = false;

            } else {
                if (mapPrefs.star == 0) {
                    mapNormal.SetActive (true);
                    mapLocked.SetActive (false);
                    mapPassed.SetActive (false);
                } else {

                    // This is the same as the easy branch but uses the hard passed sprite.
                    if (mapPrefs.boss == 0) {
                        mapPassed.GetComponent<SpriteRenderer> ().sprite = spriteHardPassed;
                    }
                    if (mapPrefs.boss == 0 && txtMapNumber2 != null) {
                        txtMapNumber2.text = "" + mapPrefs.id;
                    }

                    mapLocked.SetActive (false);
                    mapNormal.SetActive (false);
                    mapPassed.SetActive (true);

                    if (mapPrefs.star == 1) {
                        star1.SetActive (true);
                        star2.SetActive (false);
                        star3.SetActive (false);
                    } else if (mapPrefs.star == 2) {
                        star1.SetActive (true);
                        star2.SetActive (true);
                        star3.SetActive (false);
                    } else if (mapPrefs.star == 3) {
                        star1.SetActive (true);
                        star2.SetActive (true);
                        star3.SetActive (true);
                    }

                }
                boxCollider.enabled = true;
            }
        } else {
            // Past that index the number goes to the locked-state text and the node stays locked.
            // The passed sprite is not touched.
            if (mapPrefs.boss == 0 && txtMapNumber1 != null) {
                txtMapNumber1.text = "" + mapPrefs.id;
            }
            mapLocked.SetActive (true);
            mapNormal.SetActive (false);
            mapPassed.SetActive (false);
            boxCollider.enabled = false;
        }
    }
}
