/*
 * Grows a four-part particle fire from 40% to full size over fireOutTime seconds by scaling each
 * system's start lifetime, then holds it. Start must run first, because it looks up the particle
 * systems that Update and PutOut write to. PutOut shrinks the lifetimes to zero and stops further
 * growth.
 */
using UnityEngine;

public class FireScript : MonoBehaviour 
{
    public const float start_fire_percent = 40.0f;

	public GameObject fireAlpha;
	public GameObject fireAdd;
	public GameObject glow;
	public GameObject sparks;

	private ParticleSystem psFireAlpha;
	private ParticleSystem psFireAdd;
	private ParticleSystem psGlow;
	private ParticleSystem psSparks;
    private float timeTotal;
    [SerializeField]
    private float fireOutTime = 30.0f;
    private float changeFireInterval;
    private bool isPutOut;

    private float startLifeTimeAlpha = 1.6f;
    private float startLifeTimeAdd = 1.2f;
    private float startLifeTimeGlow = 1.2f;
    private float startLifeTimeSparks = 2f;

    void Start () 
	{
        psFireAlpha = fireAlpha.GetComponent<ParticleSystem>();
        psFireAdd = fireAdd.GetComponent<ParticleSystem>();
        psGlow = glow.GetComponent<ParticleSystem>();
        psSparks = sparks.GetComponent<ParticleSystem>();

        // With fireOutTime 30, the clock starts at 12 seconds, a fraction of 0.4, and the fire
        // reaches full size 18 seconds later.
        timeTotal = fireOutTime * start_fire_percent / 100.0f;
        SetStartLifeTime(timeTotal / fireOutTime);
    }

	void Update () 
	{
        if(isPutOut)
        {
            return;
        }
        timeTotal += Time.deltaTime;
        changeFireInterval += Time.deltaTime;
        // Lifetimes are refreshed about once per second, plus once on reaching fireOutTime.
        if(changeFireInterval >= 1 || timeTotal >= fireOutTime)
        {
            SetStartLifeTime(timeTotal / fireOutTime);
            changeFireInterval = 0;
            if (timeTotal >= fireOutTime)
            {
                // isPutOut is also set when the fire reaches full size, so Update stops changing
                // it from then on.
                isPutOut = true;
            }
        }
	}

	public void PutOut()
	{
        SetStartLifeTime(0);

        isPutOut = true;
	}

    private void SetStartLifeTime(float percent)
    {
        Debug.Log(">>>>>percent:" + percent);
        // Each base lifetime is scaled by the same fraction; at 0.7 the alpha layer gets 1.6 × 0.7
        // = 1.12 seconds.
        psFireAlpha.startLifetime = startLifeTimeAlpha * percent;
        psFireAdd.startLifetime = startLifeTimeAdd * percent;
        psGlow.startLifetime = startLifeTimeGlow * percent;
        psSparks.startLifetime = startLifeTimeSparks * percent;
    }
}
