/*
 * Runs a modal prize wheel. Show pops the items in and freezes game time. OnSpinClicked picks a
 * weighted target, and Update then steps a highlight from item to item until it lands on that
 * target. GetReward then spawns a coin animation for the item it landed on. Timing uses
 * Time.realtimeSinceStartup and an unscaled tween because Time.timeScale stays at 0 until
 * OnDestroy.
 */
using UnityEngine;
using UnityEngine.UI;

using DG.Tweening;

public class SpinRewardDialog : Dialog {
	[SerializeField]
	private SpinRewardItem[] items;
	[SerializeField]
	private Button spinButton;
	[SerializeField]
	private GameObject inkImagePrefab;

	/// <summary>
	/// Starts at -1 so the first step of a spin highlights item 0.
	/// </summary>
	private int selectedItemIndex = -1;
	private float lastTime = 0f;
	private int spinTargetIndex = 0;
	private int switchCount = 0;
	private float switchDuration = 0.10f;
	private bool isSpinning = false;

	public override void Show () {
		base.Show ();

		Sequence sequence = DOTween.Sequence ();

		for (int i = 0; i < items.Length; i++) {
			var item = items [i];
			// Snaps each item to zero scale so the joined tweens grow them all together to full
			// size after 0.1 s.
			item.transform.DOScale (0f, 0f);
			sequence.Join ((item.transform.DOScale (1f, 0.15f)).SetDelay (0.1f));
		}

		sequence.SetUpdate (true);
		Time.timeScale = 0f;
		lastTime = Time.realtimeSinceStartup;
	}

	void OnDestroy(){
		Time.timeScale = 1f;
	}

	// Update is called once per frame
	void Update () {
		if (!isSpinning) {
			// Keeping lastTime current while idle makes the first step of a spin wait a full
			// switchDuration.
			lastTime = Time.realtimeSinceStartup;
			return;
		}
		var now = Time.realtimeSinceStartup;
		float diff = now - lastTime;
		if (diff >= switchDuration) {
			SelectItem (selectedItemIndex + 1);
			lastTime = Time.realtimeSinceStartup;
			// From the seventh step on, each step lasts 0.03 s longer, so the wheel slows down.
			if (switchCount > 5) {
				switchDuration += 0.03f;
			}
			// switchCount is checked before it is incremented, so the wheel can stop no earlier
			// than the fourteenth step, and only on the target; a target at or above items.Length
			// is never matched and the spin never ends.
			if (switchCount > 12 && selectedItemIndex == spinTargetIndex) {
				isSpinning = false;
				OnSpinStopped ();
			}
			switchCount++;
		}
	}

	private void SelectItem(int index) {
		selectedItemIndex = index % items.Length;
		for (int i = 0; i < items.Length; i++) {
			items [i].SetHilightShowing (i == selectedItemIndex);
		}
	}

	private void SpinToItem(int index) {
		this.spinTargetIndex = index;
		this.isSpinning = true;
	}

	private void OnSpinStopped() {
		items [selectedItemIndex].SetSelected ();
		Timer.ScheduleRealtime (0.25f, GetReward, this);
	}

	public void OnSpinClicked() {
		spinButton.interactable = false;
		// Weights from a 0–99 roll: 0 lands on item 2 (1%), 1–5 on item 3 (5%), 6–15 on item 1
		// (10%) and 16–99 on item 0 (84%).
		int random = Random.Range (0, 100);
		if (random < 1) {
			SpinToItem (2);
		} else if (random < 6) {
			SpinToItem (3);
		} else if (random < 16) {
			SpinToItem (1);
		} else {
			SpinToItem (0);
		}
	}

	private void GetReward() {
		int reward = 0;
		// Maps the landed index to a coin amount; any index from 3 up pays 3000.
		if (selectedItemIndex == 0) {
			reward = 1000;
		} else if (selectedItemIndex == 1) {
			reward = 2000;
		} else if (selectedItemIndex == 2) {
			reward = 0;
		} else {
			reward = 3000;
		}
		AddCoinAnimation addCointAnimationPref = Resources.Load <AddCoinAnimation>("Dialogs/AddCoinsAnim");
		AddCoinAnimation addCoinAnim = GameObject.Instantiate (addCointAnimationPref);
        addCoinAnim.gameObject.SetActive(true);
        addCoinAnim.CurInk = GameRecord.InkVolume;
		addCoinAnim.AddCoins = reward;
		addCoinAnim.isInfiniteInk = false;
		addCoinAnim.isNotAddRecord = false;
        addCoinAnim.isPositionCenter = true;
    }
}
