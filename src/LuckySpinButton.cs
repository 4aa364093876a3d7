/*
 * Spins the wheel image around its z axis each frame at a speed that falls as a five-second
 * countdown runs out. The wheel freezes once the countdown reaches zero or Stop is called.
 */
using UnityEngine;
using DG.Tweening;
using UnityEngine.UI;
using Dispatch;

/// <summary>
/// 旋转按钮
/// </summary>
public class LuckySpinButton : MonoBehaviour
{
    [SerializeField]
    protected Image wheel;

    [SerializeField]
    protected Text statusText;

    private bool isStopped = false;
    private float duration = 5f;
    private void Update()
    {
        if (isStopped)
        {
            return;
        }
        duration -= Time.deltaTime;

        if (duration <= 0 && !isStopped)
        {
            Stop();
        }
        // Speed in degrees per second is the remaining time times 200. It starts at 1000, is 500
        // with 2.5 s left, and reaches zero at the end, where SpinUpdate returns without rotating.
        SpinUpdate(duration * 200);
    }

    private void SpinUpdate(float speed)
    {
        if (speed <= 0)
        {
            return;
        }
        Vector3 rotation = wheel.transform.rotation.eulerAngles;
        float dis = speed * Time.deltaTime;
        rotation.z += dis;
        // Keeps z in the 0–360 range. For example, 355 plus a step of 10 gives 365, which wraps to
        // 5.
        if (rotation.z > 360)
        {
            rotation.z -= 360;
        }
        else if (rotation.z < 0)
        {
            rotation.z += 360;
        }
        wheel.transform.eulerAngles = rotation;
    }

    public void Stop()
    {
        isStopped = true;
    }
}
