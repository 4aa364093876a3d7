/*
 * Fires a Bullet from the muzzle every interval seconds. Each shot is aimed along the line from
 * the cannon's centre to the muzzle, so rotating the cannon turns its aim.
 */
using UnityEngine;

public class Cannon : MonoBehaviour
{
    [SerializeField]
    private Bullet bulletPrefab;
    [SerializeField]
    private Transform muzzleTransform;

    private float fireTime;
    [SerializeField]
    private float interval = 3.0f;
    [SerializeField]
    private float bulletSpeed = 10.0f;
    [SerializeField]
    private float bulletDistance = 11.0f;

    void Start()
    {
       
    }

    // Update is called once per frame
    void Update()
    {
        fireTime += Time.deltaTime;
        if(fireTime > interval)
        {
            FireBullet();
            // Subtracting interval keeps the leftover time, so shots stay evenly spaced; a frame
            // longer than two intervals still fires only once.
            fireTime -= interval;
        }
    }

    private void FireBullet()
    {
        Bullet bullet = Instantiate(bulletPrefab);
        bullet.transform.position = muzzleTransform.position;
        // The direction is passed unnormalized, and Bullet normalizes it.
        bullet.SetSpeed(bulletSpeed, muzzleTransform.position - transform.position);
        bullet.SetDistance(bulletDistance);
    }
}
