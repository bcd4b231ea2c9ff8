/*
 * Loading screen that picks a random background, then loads a scene in the background while
 * stretching a bar to show the progress.
 */
using System.Collections;
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.SceneManagement;
using UnityEngine.UI;

public class PopLoading : MonoBehaviour
{
    #region Variables
    [SerializeField] Sprite[] spriteBgs;

    public Image imgBg;
    public Image imgFilled;
    private RectTransform rtfFilled;
    #endregion
    #region Unity
    private void Start()
    {
        imgBg.sprite = spriteBgs[Random.Range(0, spriteBgs.Length)];
        rtfFilled = imgFilled.GetComponent<RectTransform>();
    }
    #endregion
    #region Functions
    public void Loading(string sceneName)
    {
        StartCoroutine(LoadAsyncScene(sceneName));
    }
    /// <summary>
    /// The one-frame wait lets Start assign rtfFilled first when Loading is called on the frame the
    /// object is created.
    /// </summary>
    IEnumerator LoadAsyncScene(string sceneName)
    {
        yield return null;
        AsyncOperation ao = SceneManager.LoadSceneAsync(sceneName);
        ao.allowSceneActivation = false;

        while (!ao.isDone)
        {
            // With activation held back, progress stops at 0.9, so dividing by 0.9 maps it onto 0
            // to 1; for example, 0.45 fills half the bar.
            float progress = Mathf.Clamp01(ao.progress / 0.9f);
            rtfFilled.localScale = new Vector3(progress, 1, 1);

            // At 0.9 the load is finished, so the bar is filled and the scene may activate, which
            // lets isDone end the loop.
            if (ao.progress == 0.9f)
            {
                rtfFilled.localScale = new Vector3(1, 1, 1);
                ao.allowSceneActivation = true;
            }
            yield return null;
        }
    }
    #endregion
}
