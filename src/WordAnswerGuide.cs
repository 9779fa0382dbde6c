/*
 * Idle hint for the word puzzle. After the player has gone without pressing for a while, it finds
 * the next empty preview slot of the answer and loops a tapping hand over the letter cell that
 * belongs there. SetData supplies the level and Reset arms the timer. Any press hides the hand and
 * restarts the count, and Dispose turns the hint off until the next Reset.
 */
using UnityEngine;
using UnityEngine.UI;
using System.Collections.Generic;
using DG.Tweening;

public class WordAnswerGuide : MonoBehaviour {
	#region Serialize Fields
	[SerializeField] private Image hand;
	[SerializeField] private Image halo;
	[SerializeField] private OperateZone operatingZone;
	[SerializeField] private PreviewZone wordPreviewer;
	#endregion

	#region Public Properties.
	public bool CanShow { get; set; }
	#endregion

	#region Private Properties
	Sequence tweener;
	float accumulatedTime;
	State currentState;
	bool isForce;
	LevelVO currentLevelVo;
	#endregion

	#region Unity Methods
	private void Awake() {
		hand.gameObject.SetActive(false);
		halo.gameObject.SetActive(false);
	}

	private void OnDestroy() {
		tweener.Kill();
		tweener = null;
	}
	#endregion

	#region Public Methods
	public void Dispose() {
		CanShow = false;
		isForce = false;
		if (hand != null) {
			hand.gameObject.SetActive(false);
			halo.gameObject.SetActive(false);
		}
		if (tweener != null) {
			tweener.Kill();
			tweener = null;
		}
		currentLevelVo = null;
	}

	public void Reset() {
		accumulatedTime = 0;
		currentState = State.None;
		CanShow = true;
		isForce = false;
		hand.gameObject.SetActive(false);
		halo.gameObject.SetActive(false);
	}

	public void SetData(LevelVO levelVo) {
		this.currentLevelVo = levelVo;
	}

	void Update() {
		// Nothing runs without level data. Unless isForce is set, it also needs CanShow, a level
		// order from 4 to 8, and a level that is not a dynamic-answer level.
		if (currentLevelVo == null || !isForce && (!CanShow || GameData.CurrentLevelOrder <= 3 || GameData.CurrentLevelOrder > 8 || UserStrategy.IsDnyamicAnswer(GameData.CurrentLevelOrder))) {
			return;
		}

		// Levels with hint text get no idle hand.
		if (!string.IsNullOrEmpty(currentLevelVo.Hints)) {
			return;
		}

		// A press cancels a shown hand and starts the wait again from zero.
		if (Input.GetMouseButtonDown(0)) {
			accumulatedTime = 0;
			currentState = State.None;
			hand.gameObject.SetActive(false);
			halo.gameObject.SetActive(false);
			isForce = false;
			tweener.Kill();
			tweener = null;
		}
		if (Input.GetMouseButtonUp(0)) {
			accumulatedTime = 0;
			isForce = false;
		}

		// Levels up to 2 wait 5 s and others wait 10 s; given the gate above, the 5 s case is
		// reached only when isForce is set.
		int seconds = GameData.CurrentLevelOrder <= 2 ? 5 : 10;
		if (accumulatedTime < seconds) {
			accumulatedTime += Time.deltaTime;
		} else if (currentState == State.None) {
			CheckStatus();
		}
	}
	#endregion

	#region Private Methods
	void CheckStatus() {
		if (currentState != State.UseAnswer) {
			currentState = State.UseAnswer;
			var cells = operatingZone.cells;
			string answer = currentLevelVo.Answer;
			List<LetterCell> answerCells = new List<LetterCell>();
			// Takes for each answer letter, in order, the first matching cell not taken yet, so
			// index i is the cell of the answer's i-th letter even when a letter repeats.
			foreach (char c in answer) {
				foreach (var cell in cells) {
					if (cell.Info.Letter.Equals(c) && !answerCells.Contains(cell)) {
						answerCells.Add(cell);
						break;
					}
				}
			}
			PreviewItem[] items = wordPreviewer.items;
			int showIndex = -1;
			// Walks the preview in order: correct letters are skipped, a wrong letter stops with
			// no hint, and the first empty slot is chosen. For answer BOOK with B and O placed,
			// slot 2 is empty and the hand goes to the second O cell.
			for (int index = 0; index < items.Length; index++) {
				PreviewItem item = items[index];
				var info = answerCells[index].Info;
				string letter = info.Letter.ToString();

				string itemLetter = item.Info != null ? item.Info.Letter.ToString() : string.Empty;
				bool isEmpty = string.IsNullOrEmpty(itemLetter);
				if (!isEmpty && itemLetter.Equals(letter)) {
					continue;
				} else if (!isEmpty && !itemLetter.Equals(letter)) {
					break;
				} else if (isEmpty) {
					showIndex = index;
					break;
				}
			}

			// With no empty slot, or after a wrong letter, Reset rearms the timer, so the check
			// repeats after the next idle period.
			if (showIndex < 0) {
				Reset();
				return;
			}
			hand.gameObject.SetActive(true);
			halo.gameObject.SetActive(true);
			hand.transform.position = answerCells[showIndex].transform.position + new Vector3(1, -1);
			UnityUtil.SetAlpha(hand, 1);
			halo.rectTransform.anchoredPosition = hand.rectTransform.anchoredPosition + new Vector2(-75, 72);
			halo.transform.localScale = Vector3.zero;
			UnityUtil.SetAlpha(halo, 1);

			// Each 1 s loop plays two 0.4 s taps and a 0.2 s pause. The zero-length steps set the
			// halo back to opaque and zero scale before each pulse.
			tweener = DOTween.Sequence();
			tweener.Append(halo.DOFade(1, 0));
			tweener.Append(halo.transform.DOScale(Vector3.zero, 0));
			tweener.Append(hand.transform.DOScale(Vector3.one * 0.9f, 0.2f));
			tweener.Append(halo.transform.DOScale(Vector3.one * 1, 0.2f));
			tweener.Join(halo.DOFade(0, 0.2f));
			tweener.Join(hand.transform.DOScale(Vector3.one, 0.2f));
			tweener.Append(halo.DOFade(1, 0));
			tweener.Append(halo.transform.DOScale(Vector3.zero, 0));
			tweener.Append(hand.transform.DOScale(Vector3.one * 0.9f, 0.2f));
			tweener.Append(halo.transform.DOScale(Vector3.one * 1, 0.2f));
			tweener.Join(halo.DOFade(0, 0.2f));
			tweener.Join(hand.transform.DOScale(Vector3.one, 0.2f));
			tweener.AppendInterval(0.2f);
			tweener.SetLoops(-1);
		}
	}
	#endregion

	/// <summary>
	/// None means waiting for idle time; UseAnswer means the check has already run for this idle
	/// period.
	/// </summary>
	enum State {
		None,
		UseAnswer
	}
}
