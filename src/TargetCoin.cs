/*
 * Plays a coin pickup effect when the shared dispatcher sends catch_coin: it spawns a CoinCanvas
 * at this object's screen position, floats the coin up 400 units while scaling and fading it, then
 * hides this object.
 */
using DG.Tweening;
using DG.Tweening.Core;
using UnityEngine;
using UnityEngine.UI;

public class TargetCoin : MonoBehaviour
{
    [SerializeField]
    private CoinCanvas coinCanvasPrefab;

    void Start()
    {
        Reg.EventDispatcher.AddEventListener<AppEvent<GameObject>>("catch_coin", GainCoins);
    }
    void OnDestroy()
    {
        Reg.EventDispatcher.RemoveEventListener<AppEvent<GameObject>>("catch_coin", GainCoins);
    }

    void GainCoins(AppEvent<GameObject> eve)
    {
        // Every TargetCoin hears the same event, so only the one passed as data reacts.
        if (eve.data != gameObject)
        {
            return;
        }

        var pos = Camera.main.WorldToScreenPoint(transform.position);
        pos.z = 0;

        var coin = GameObject.Instantiate<CoinCanvas>(coinCanvasPrefab);

        coin.Coin.transform.position = pos;

        var duration = 1;

        var animSeq = DOTween.Sequence();
        animSeq.Append(coin.Coin.transform.DOMoveY(coin.Coin.transform.position.y + 400f,duration));
        animSeq.Join(coin.Coin.transform.DOScale(Vector3.one*1.2f, 0.2f));
        animSeq.Join(coin.Coin.DOFade(0, 0.4f).SetDelay(0.4f));

        gameObject.SetActive(false);
    }
}
