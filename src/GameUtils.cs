using UnityEngine;

public static class GameUtils
{
    /// <summary>
    /// Saves the progress, then shows the loading popup, which loads the scene.
    /// </summary>
    public static void ShowLoading(string sceneName)
    {
        SaveManager.Instance.Save();
        GameObject pop = GameObject.Instantiate(Resources.Load<GameObject>("ui/PopLoading"));
        pop.GetComponent<PopLoading>().Loading(sceneName);
    }
}
