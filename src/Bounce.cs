/*
 * While the ball is inside this trigger, its collider uses bounceMaterial, and on exit the
 * material it had on entry is put back. originMaterial is captured again on each entry, so an exit
 * restores whatever was current at the last enter.
 */
using UnityEngine;

public class Bounce : MonoBehaviour
{
    [SerializeField]
    protected PhysicsMaterial2D bounceMaterial;
    protected PhysicsMaterial2D originMaterial;

    private void OnTriggerEnter2D(Collider2D other)
    {
        if (other.gameObject.CompareTag("Player"))
        {
            originMaterial = GameController.Instance.ballCollider.sharedMaterial;
            GameController.Instance.ballCollider.sharedMaterial = bounceMaterial;
        }
    }

    void OnTriggerExit2D(Collider2D other)
    {
        if (other.gameObject.CompareTag("Player"))
        {
            GameController.Instance.ballCollider.sharedMaterial = originMaterial;
        }
    }
}
