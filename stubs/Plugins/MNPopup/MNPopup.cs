// Stand-in for Stan's Assets' MNPopup (native pop-up, global namespace): Show prints the title, the message and
// the action titles.
using System.Collections.Generic;
using UnityEngine;

public class MNPopup
{
    public delegate void MNPopupAction();

    readonly string title;
    readonly string message;
    readonly List<string> actions = new List<string>();

    public MNPopup(string title, string message)
    {
        this.title = title;
        this.message = message;
    }

    public void AddAction(string title, MNPopupAction callback)
    {
        actions.Add(title);
    }

    public void AddDismissListener(MNPopupAction callback)
    {
    }

    public void Show()
    {
        Debug.Log(title + ": " + message + " [" + string.Join("] [", actions) + "]");
    }
}
