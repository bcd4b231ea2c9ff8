/*
 * Plays the main-menu music on start and loads the level scene from ClickStart.
 */
using UnityEngine;
using UnityEngine.UI;

public class MenuManager : MonoBehaviour 
{
    [SerializeField]
    private Button btnStart;
	// Use this for initialization
	void Start () 
    {
        SoundManager.PlayMusic("bg_main");
	}

    public void ClickStart()
    {
        GameUtils.ShowLoading("level");
    }
}
