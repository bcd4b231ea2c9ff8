/*
 * Runs one step of a chained tutorial whose done flag is stored in GamePlayerPrefs.Tutorials at
 * its index. Show spawns the tutorial UI only when this step is unfinished, not already shown, and
 * the previous step is done. Hide marks the step done, saves it, and removes the UI.
 */
using UnityEngine;
using System;

public class BaseTutorial
{
    protected int m_Index;
    protected bool IsVisible;
    protected UITutorial m_UITutorial;
    public BaseTutorial(int index)
    {
        m_Index = index;
    }

    public int Index
    {
        get { return m_Index; }
    }

    public bool IsComplete
    {
        get { return GamePlayerPrefs.Tutorials[m_Index] == 1; }
    }

    public void Show(Action action, Vector3 position, Action complete = null, int type = 0)
    {
        // Index 0 has no earlier step, so it skips the check that would read index -1.
        if(m_Index == 0)
        {
            if (!IsComplete && !IsVisible)
                ShowUI(action, position, complete, type);
        }
        else
        {
            if (!IsComplete && GamePlayerPrefs.Tutorials[m_Index - 1] == 1  && !IsVisible)
                ShowUI(action, position, complete, type);
        }
    }

    public void Hide()
    {
        // Hide reads m_UITutorial, which only ShowUI sets, so it expects Show to have spawned the
        // UI first.
        GamePlayerPrefs.Tutorials[m_Index] = 1;
        SaveManager.Instance.SaveTutorial();
        if(m_UITutorial.gameObject != null)
            GameObject.Destroy(m_UITutorial.gameObject);
    }

    protected void ShowUI(Action action, Vector3 position, Action complete, int type)
    {
        IsVisible = true;
        var resource = Resources.Load<GameObject>("ui/UI_Tutorial");
        var go = GameObject.Instantiate(resource);
        m_UITutorial = go.GetComponent<UITutorial>();
        m_UITutorial.SetTutorial(this, action, position, complete, type);
    }
}
