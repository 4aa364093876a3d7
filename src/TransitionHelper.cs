/*
 * Singleton that plays scene-change animations. DoTransition plays a sound, then cross-fades: it
 * creates a black overlay that survives scene loads, fades it in, loads the scene asynchronously,
 * waits for the load, fades the overlay out and destroys it. The overlay's object name doubles as
 * the "transition running" flag that IsTransitionAnimating reports. The screenshot variants
 * capture the current frame into the overlay instead, and GetScreenshotAndRefresh slides and
 * rotates that capture away.
 */
using UnityEngine;
using System.Collections;
using UnityEngine.SceneManagement;
using UnityEngine.UI;
using DG.Tweening;

public class TransitionHelper : MonoBehaviour
{
    /// <summary>
    /// Stays null until a TransitionHelper runs Awake. Each later Awake replaces it.
    /// </summary>
    private static TransitionHelper instance = null;

    public static TransitionHelper Instance
    {
        get { return instance; }
    }

    public static float PageTransitionDuration
    {
        get
        {
            return 0.3f;
        }
    }

    public GameObject transitionPrefab;

    void Awake()
    {
        instance = this;
    }
        
    public Texture2D GetScreenshot()
    {
        // Copies the current render target into an RGB24 texture the size of the screen. The
        // coroutines below yield WaitForEndOfFrame first, so the frame is fully drawn before it is
        // read.
        Texture2D tex = new Texture2D(Screen.width, Screen.height, TextureFormat.RGB24, false);
        tex.ReadPixels(new Rect(0, 0, Screen.width, Screen.height), 0, 0);
        tex.Apply();
        return tex;
    }

    public void DoRefresh(string sceneName, bool forward = true)
    {
        StartCoroutine(GetScreenshotAndRefresh(sceneName, forward));
    }

    public void CrossFadeRefresh(string sceneName)
    {
        GameObject transitionObject = Instantiate(transitionPrefab);
        // IsTransitionAnimating looks up this exact name. Any object with another name does not
        // count as a running transition.
        transitionObject.name = "InternalTransitionObject";
        // Kept across the load, so the overlay can fade out in the new scene.
        DontDestroyOnLoad(transitionObject);
        RawImage rImg = transitionObject.transform.Find("RawImage").GetComponent<RawImage>();
        rImg.color = new Color(0, 0, 0, 0);

        rImg.DOFade(1f, PageTransitionDuration).OnComplete(() =>
            {
                // The load starts only once the overlay is fully opaque, which hides the old
                // scene's teardown.
                AsyncOperation operation = SceneManager.LoadSceneAsync(sceneName);
                StartCoroutine(FadeOut(transitionObject, rImg, operation));
            }).SetUpdate(true);

    }

    IEnumerator FadeOut(GameObject transitionObject, RawImage rImg, AsyncOperation operation)
    {
        // Polls once per frame until the asynchronous load finishes.
        while (!operation.isDone)
        {
            yield return 0;
        }
        rImg.DOFade(0f, PageTransitionDuration).OnComplete(() =>
            {
                // Destroying the overlay ends the transition, so IsTransitionAnimating returns
                // false again.
                Destroy(transitionObject);
            }).SetUpdate(true);
    }

    IEnumerator GetScreenshotAndRefresh(string sceneName, bool forward)
    {
        yield return new WaitForEndOfFrame();
        Texture2D texture = GetScreenshot();
        SceneManager.LoadScene(sceneName);
        // This overlay is not renamed, so IsTransitionAnimating does not detect it.
        GameObject transitionObject = Instantiate(transitionPrefab);
        DontDestroyOnLoad(transitionObject);
        RawImage rImg = transitionObject.transform.Find("RawImage").GetComponent<RawImage>();
        rImg.texture = texture;
        // Scales the slide distance with screen width. For example, a width of 1080 gives -960 and
        // a width of 720 gives -640.
        float distance = -960 * Screen.width / 1080f ;
        float rotation = 30f;

        rImg.transform.DOMoveX(distance, 0.5f).SetUpdate(true);
        rImg.transform.DORotate(new Vector3(0, 0, rotation), 0.5f).OnComplete(() =>
            {
                Destroy(transitionObject);
            }).SetUpdate(true);
    }

    public void DoTransition(string sceneName, bool forward = true)
    {
        SoundHelper.SceneTransition();
        CrossFadeRefresh(sceneName);
    }


    public IEnumerator GetScreenshotAndGo(string sceneName, bool forward)
    {
        yield return new WaitForEndOfFrame();
        Texture2D texture = GetScreenshot();
        SceneManager.LoadSceneAsync(sceneName);
        GameObject transitionObject = Instantiate(transitionPrefab);
        transitionObject.name = "InternalTransitionObject";
        DontDestroyOnLoad(transitionObject);
        RawImage rImg = transitionObject.transform.Find("RawImage").GetComponent<RawImage>();
        rImg.texture = texture;
    }

    /// <summary>
    /// 是否在切换场景的动画过程中
    /// </summary>
    public bool IsTransitionAnimating()
    {
        // GameObject.Find only finds active objects. The result is true from the moment
        // CrossFadeRefresh or GetScreenshotAndGo creates the named overlay until it is destroyed.
        GameObject go = GameObject.Find("InternalTransitionObject");
        return go != null;
    }
}
