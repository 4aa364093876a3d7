/*
 * Gives every menu page shared behaviour: it turns off multitouch, sends the Escape key (the
 * Android back button in Unity) through a chain of handlers, slides scene objects in while pushing
 * the page-transition image out, and saves the game record when the app pauses. The back chain
 * first closes an open dialog, then offers the press to the subclass hook HandleBackEvent, and
 * only then quits on the "Home" scene or goes back one scene.
 */
using UnityEngine;
using UnityEngine.SceneManagement;
using UnityEngine.UI;
using DG.Tweening;

public class BasePageController : MonoBehaviour
{

	// Use this for initialization
	protected virtual void Awake ()
	{
		// With multitouch off, Unity reports only one touch at a time.
		Input.multiTouchEnabled = false;
	}
	
	// Update is called once per frame
	protected virtual void Update ()
	{
        if (Input.GetKeyDown(KeyCode.Escape))
        {
            OnBackPressed();
        }
	}
    protected virtual void OnBackPressed()
    {
        // Each step returns once it handles the press, so an open dialog swallows it before any
        // scene change.
        if (Dialog.TryCloseDialog())
        {
            return;
        }
        if (HandleBackEvent())
            return;

        // If we are in home scene, quit the game
        if (SceneManager.GetActiveScene().name.Equals("Home"))
        {
            Application.Quit();
        }
        else
        {
            SceneNavigator.GoBack();
        }
    }
    protected bool MoveAwayTransitionImage(float distance)
    {
        // Unity names an instantiated prefab with a "(Clone)" suffix; if there is no transition
        // canvas this returns false and callers skip their slide-in.
        var transitionObject = GameObject.Find("TransitionCanvas(Clone)");
        if (transitionObject == null)
            return false;

        var transitionImage = transitionObject.transform.Find("RawImage").GetComponent<RawImage>();
        if (transitionImage == null)
        {
            return false;
        }

        // The canvas is destroyed only when the tween completes.
        transitionImage.transform.DOMoveX(transitionImage.transform.position.x + distance, TransitionHelper.PageTransitionDuration).OnComplete(
            () =>
            {
                Destroy(transitionObject);
            }
        );
        return true;
    }
    protected void MoveIn(string path, int distance)
    {
        var gameObject = GameObject.Find(path);
        if (gameObject != null)
        {
            // The object jumps back by distance and then tweens forward to where it started. With
            // distance -1080 it starts 1080 units to the right and slides left into place.
            var orignPos = (Vector2)gameObject.transform.position;
            orignPos.x += -distance;
            gameObject.transform.position = orignPos;
            gameObject.transform.DOMoveX(orignPos.x + distance, TransitionHelper.PageTransitionDuration);
        }
    }
    /// <summary>
    /// Returning true consumes the back press; the default lets the chain continue.
    /// </summary>
    protected virtual bool HandleBackEvent()
    {
        return false;
    }
    protected virtual void OnApplicationPause(bool pauseStatus)
    {
        // The record is saved only when the app pauses, not when it resumes.
        if (pauseStatus)
        {
            GameRecord.Save();
        }
    }
}
