/*
 * On a 2D collision, a Ground hit pushes the ball hard to the right, and a Finish hit tells
 * HomeController the launch animation has finished.
 */
using UnityEngine;

public class HomeBall : MonoBehaviour
{
    private void OnCollisionEnter2D(Collision2D other)
    {
        if (other.gameObject.CompareTag("Ground"))
        {
            GetComponent<Rigidbody2D>().AddForce(new Vector2(20000f, 0f));
        }
        else if (other.gameObject.CompareTag("Finish"))
        {
            HomeController.Instance.OnLaunchAnimationFinished();
        }
    }
}
