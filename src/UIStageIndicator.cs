/*
 * Shows a pin-and-base indicator for the selected stage, sliding it in and out and rolling three
 * content slots vertically as the selection changes. RenewLabel handles each change: it rotates
 * the slots with MoveNext or MovePrev and fills the centre slot. It then recolours the pin and
 * base by stage state and records whether the change came within 0.3 s of the previous one. Three
 * quick changes in a row hide the indicator, and Update brings it back once 0.8 s pass with no
 * further change. DoRenewStarAnimation and DoUnLockAnimation drop the indicator in, run timed
 * coroutines on the centre slot and then call the caller's callback.
 */
using UnityEngine;
using System;
using System.Collections;
using System.Collections.Generic;
using DG.Tweening;
using UnityEngine.UI;
using MoreMountains.Tools;

public class UIStageIndicator : MonoBehaviour {
	
	public RectTransform baseRt;
	public RectTransform pinRt;
	public Image PinShadow;
	
	public List<UIStageIndicatorContent> ListContents;
	
	/// <summary>
	/// Sliding window of three flags; each is true when its selection change arrived less than 0.3
	/// s after the one before.
	/// </summary>
	public List<bool> ListDeltaFlag;

	
	public Image PinImage;
	public Image PinEllipseImage;
	public Image BaseImage;
	
	public UIIndicatorParticleEmitter Emitter1;
	public UIIndicatorParticleEmitter Emitter2;
	public UIIndicatorParticleEmitter Emitter3;
	
	
	/// <summary>
	/// Previous selection, compared in RenewLabel to pick the roll direction; a negative id is
	/// stored when the indicator hides, and -1 makes the next valid change show it again.
	/// </summary>
	private int pSelectedStageId;
	
	/// <summary>
	/// True while hidden because of rapid changes; Update clears it and shows the indicator again.
	/// </summary>
	private bool isDeltaHide;
	private float preTime;
	
	private float deltaHideStartTime;
	
	/// <summary>
	/// Callbacks kept for the coroutines, which call them without a null check once their waits
	/// end.
	/// </summary>
	private Action RenewStarAnimationComplete;
	private Action UnLockAnimationComplete;

	void Start () {
		ListDeltaFlag = new List<bool>();
		ListDeltaFlag.Add(false);
		ListDeltaFlag.Add(false);
		ListDeltaFlag.Add(false);
	}
	
	/// <summary>
	/// Slot 1 is always the visible centre slot; slots 0 and 2 sit at 140 and -140 and are rotated
	/// by MoveNext and MovePrev.
	/// </summary>
	public void Init () {
		ListContents[0].parent = this;
		ListContents[1].parent = this;
		ListContents[2].parent = this;
		
		pSelectedStageId = PersistentSingleton<DataManager>.Instance.GetSelectedStageId();
		ListContents[1].SetContentData(pSelectedStageId);
		
		// These are the same hidden positions HideIdicator moves to; the shown positions are 0 for
		// the base and -106 for the pin.
		baseRt.anchoredPosition = new Vector3(0, 650, 0);
		pinRt.anchoredPosition = new Vector3(0, 560, 0);
		
		PinShadow.color = FillColors.PinShadowColorClear;
		
		preTime = 0;
		deltaHideStartTime = 0;
		isDeltaHide = false;
		
		// The window starts again at three flags; RenewLabel removes one and adds one, keeping
		// that count.
		ListDeltaFlag.Clear();
		ListDeltaFlag.Add(false);
		ListDeltaFlag.Add(false);
		ListDeltaFlag.Add(false);
	}
	
	public void RenewLabel () {
		int newStageId = PersistentSingleton<DataManager>.Instance.GetSelectedStageId();
		
		// A negative id hides the indicator and skips the slot roll, recolour and timing window.
		if (newStageId < 0) {
			HideIdicator();
			
			pSelectedStageId = newStageId;
			
			return;
		}


		// Direction comes from the id order: 4 to 5 calls MoveNext, 5 to 4 calls MovePrev, and an
		// equal id also takes MovePrev.
		if (newStageId > pSelectedStageId) {
			MoveNext();
		} else {
			MovePrev();
		}
		
		ListContents[1].SetContentData(newStageId);
		RenewColor();
		
		float nowTime = Time.time;
		float timeDelta = nowTime - preTime;
		// The oldest flag drops out so the window stays at three; for example [false, true, true]
		// plus a change 0.2 s later gives [true, true, true], and CheckDeltaFlags then hides the
		// indicator.
		ListDeltaFlag.RemoveAt(0);
		if (timeDelta < 0.3f) {
			ListDeltaFlag.Add(true);
		} else {
			ListDeltaFlag.Add(false);
		}
		
		preTime = nowTime;
		
		if (!isDeltaHide) {
			if (CheckDeltaFlags()) {
				isDeltaHide = true;
				deltaHideStartTime = Time.time;
				
				DeltaHideIdicator();
			} else {
				// Coming back from a hide by a negative id, so the full drop-in plays instead of
				// the bounce.
				if (pSelectedStageId == -1) {
					ShowIdicator();
				} else {
					// 上に移動
					Sequence sequence1 = DOTween.Sequence();
					// Short bounce over 0.26 s: the pin rises to -60 and falls back to -106, the
					// base rises to 90 and returns to 0, and the shadow clears and returns.
					sequence1.Append(pinRt.DOLocalMoveY(-60, 0.1f).SetEase(Ease.OutQuad));
					sequence1.Append(pinRt.DOLocalMoveY(-106, 0.16f).SetEase(Ease.InQuad));
					
					Sequence sequence2 = DOTween.Sequence();
					sequence2.Append(baseRt.DOLocalMoveY(90, 0.1f).SetEase(Ease.InOutQuad));
					sequence2.Append(baseRt.DOLocalMoveY(0, 0.16f).SetEase(Ease.InQuad));

					
					Sequence sequence3 = DOTween.Sequence();
					sequence3.Append(PinShadow.DOColor(FillColors.PinShadowColorClear, 0.1f).SetEase(Ease.InOutQuad));
					sequence3.Append(PinShadow.DOColor(FillColors.PinShadowColor, 0.16f).SetEase(Ease.InQuad));
				}
			}
		}
		
		pSelectedStageId = newStageId;

		// Every change made while hidden restarts the 0.8 s timer, so the indicator stays away
		// until the changes stop.
		if (isDeltaHide) {
			deltaHideStartTime = Time.time;
		}

	}
	
	/// <summary>
	/// Locked takes precedence over cleared, and cleared over playable; if none of the three bits
	/// is set, the colours stay as they were.
	/// </summary>
	void RenewColor () {
		int selectedStageId = PersistentSingleton<DataManager>.Instance.GetSelectedStageId();
		
		int stageStateBits = StageDataManager.GetStageStateCell(selectedStageId);
		
		if ((stageStateBits & BitFlags.BIT_STAGE_STATE_LOCKED) != 0) {
			PinImage.DOColor(FillColors.StageStateLockColor, 0.15f);
			PinEllipseImage.DOColor(FillColors.StageStateLockColorDark, 0.15f);
			BaseImage.DOColor(FillColors.StageStateLockColor, 0.15f);
		} else if ((stageStateBits & BitFlags.BIT_STAGE_STATE_CLEARED) != 0) {
			PinImage.DOColor(FillColors.StageStateClearedColor, 0.15f);
			PinEllipseImage.DOColor(FillColors.StageStateClearedColorDark, 0.15f);
			BaseImage.DOColor(FillColors.StageStateClearedColor, 0.15f);
		} else if ((stageStateBits & BitFlags.BIT_STAGE_STATE_PLAYABLE) != 0) {
			PinImage.DOColor(FillColors.StageStatePlayableColor, 0.15f);
			PinEllipseImage.DOColor(FillColors.StageStatePlayableColorDark, 0.15f);
			BaseImage.DOColor(FillColors.StageStatePlayableColor, 0.15f);
		}
	}
	
	/// <summary>
	/// True only when every flag is true.
	/// </summary>
	bool CheckDeltaFlags () {
		bool retFlag = true;
		
		foreach (var flag in ListDeltaFlag) {
			if (flag == false) {
				retFlag = false;
			}
		}
		
		return retFlag;
	}
	
	void Update () {
		if (isDeltaHide) {
			float passTime = Time.time - deltaHideStartTime;
			
			// 0.8 s after the last change recorded in deltaHideStartTime.
			if (passTime > 0.8f) {
				isDeltaHide = false;
				
				Debug.LogFormat ("<color=yellow>時間がたったのでインジゲータ出す</color>");
				
				ShowIdicator();
			}
		}
	}
	
	public void ShowIdicator () {
		// Indexing by position assumes the list still holds three flags, as Init and RenewLabel
		// keep it.
		ListDeltaFlag[0] = false;
		ListDeltaFlag[1] = false;
		ListDeltaFlag[2] = false;
		RenewColor();

		int selectedStageId = PersistentSingleton<DataManager>.Instance.GetSelectedStageId();
		ListContents[1].SetStageId (selectedStageId);				// とりあえずステージIDをセットしておく
		ListContents[1].SetContentData (selectedStageId);

		pinRt.DOAnchorPosY(-106, 0.46f, false).SetEase(Ease.InOutQuad);
		baseRt.DOAnchorPosY(0, 0.46f, false).SetEase(Ease.InOutQuad).SetDelay(0.1f);
		// Touch is re-enabled only when the shadow fade ends, about 0.7 s after the call.
		PinShadow.DOColor(FillColors.PinShadowColor, 0.3f).SetDelay(0.4f).OnComplete(
			delegate {
				Singleton<InputManager>.Instance.SetKillTouch(false, "2 StageIndicator.ShowIdicator");
			}
		);
	}
	
	public void HideIdicator () {
		// Clearing the flag stops Update from bringing the indicator back; the tween kills stop a
		// running bounce or drop-in from fighting the hide.
		isDeltaHide = false;
		
		DOTween.Kill(baseRt);
		DOTween.Kill(pinRt);
		DOTween.Kill(PinShadow);

		Debug.Log ("###### HideIdicator");
		baseRt.DOLocalMoveY(650, 0.4f, false).SetEase(Ease.InCubic).SetDelay(0.1f);
		pinRt.DOLocalMoveY(560, 0.4f, false).SetEase(Ease.InCubic).SetDelay(0.2f);

		PinShadow.DOColor(FillColors.PinShadowColorClear, 0.1f).SetDelay(0.2f);
	}
	
	/// <summary>
	/// Same motion as HideIdicator but leaves isDeltaHide set, so Update will show the indicator
	/// again.
	/// </summary>
	public void DeltaHideIdicator () {
		Debug.Log ("###### HideIdicatorNoFlag");
		DOTween.Kill(baseRt);
		DOTween.Kill(pinRt);
		DOTween.Kill(PinShadow);
		
		baseRt.DOLocalMoveY(650, 0.4f, false).SetEase(Ease.InCubic).SetDelay(0.1f);
		pinRt.DOLocalMoveY(560, 0.4f, false).SetEase(Ease.InCubic).SetDelay(0.2f);
		
		PinShadow.DOColor(FillColors.PinShadowColorClear, 0.1f).SetDelay(0.2f);
	}
	
	public void DoRenewStarAnimation (Action callBackAction) {
		RenewStarAnimationComplete = callBackAction;
		
		baseRt.DOLocalMoveY(0, 0.34f, false).SetEase(Ease.OutQuad).SetDelay(0.1f);
		pinRt.DOLocalMoveY(-106, 0.34f, false).SetEase(Ease.OutQuad);
		
		PinShadow.DOColor(FillColors.PinShadowColor, 0.1f).SetDelay(0.24f);

		StartCoroutine ("WaitForRenewStarAnimation");
	}
	
	/// <summary>
	/// Timeline: the label is set at once, stars pop at 0.6 s, and the callback runs at 0.94 s.
	/// </summary>
	IEnumerator WaitForRenewStarAnimation () {
		int selectedStageId = PersistentSingleton<DataManager>.Instance.GetSelectedStageId();
		ListContents[1].SetStageId (selectedStageId);
		yield return new WaitForSeconds(0.6f);
		ListContents[1].RenewStarsAnimation(selectedStageId);
		yield return new WaitForSeconds(0.34f);
		RenewStarAnimationComplete();
	}
	
	public void DoUnLockAnimation (Action callBackAction) {
		UnLockAnimationComplete = callBackAction;
		
		// The playable colours are set at once, without a tween.
		PinImage.color = FillColors.StageStatePlayableColor;
		PinEllipseImage.color = FillColors.StageStatePlayableColorDark;
		BaseImage.color = FillColors.StageStatePlayableColor;
		
		baseRt.DOLocalMoveY(0, 0.34f, false).SetEase(Ease.OutQuad).SetDelay(0.1f);
		pinRt.DOLocalMoveY(-106, 0.34f, false).SetEase(Ease.OutQuad);
		
		PinShadow.DOColor(FillColors.PinShadowColor, 0.1f).SetDelay(0.24f);
		
		StartCoroutine ("WaitForUnLockAnimation");
	}
	
	/// <summary>
	/// Timeline: unlock icon shown at once, flown out at 0.45 s, colours tweened at 0.70 s, stars
	/// at 1.03 s, callback at 1.37 s.
	/// </summary>
	IEnumerator WaitForUnLockAnimation () {
		int selectedStageId = PersistentSingleton<DataManager>.Instance.GetSelectedStageId();
		ListContents[1].SetStageId (selectedStageId);
		ListContents[1].SetUnLockIcon();
		yield return new WaitForSeconds(0.45f);
		ListContents[1].FlyOutUnLockIconAnimation(selectedStageId);
		
		yield return new WaitForSeconds(0.25f);

		RenewColor();

		yield return new WaitForSeconds(0.33f);
		ListContents[1].ShowStarsAnimation(selectedStageId);

		yield return new WaitForSeconds(0.34f);
		UnLockAnimationComplete();
	}
	
	/// <summary>
	/// Snaps each slot to its resting height by index (140, 0, -140), so a roll started mid-tween
	/// begins from settled positions.
	/// </summary>
	void KillTween () {
		for (int i = 0; i < ListContents.Count; i++) {
			UIStageIndicatorContent uic = ListContents[i];
			Vector3 targetPos = uic.gameObject.GetComponent<RectTransform>().localPosition;
			if (i == 0) {
				targetPos.y = 140;
			} else if (i == 1) {
				targetPos.y = 0;
			} else if (i == 2) {
				targetPos.y = -140;
			}
			
			DOTween.Kill (uic.gameObject.GetComponent<RectTransform>());
			uic.gameObject.GetComponent<RectTransform>().localPosition = targetPos;
		}
	}
	
	/// <summary>
	/// [A, B, C] becomes [C, A, B]: A slides to 0 and B to -140, while C jumps to 140 with no
	/// tween.
	/// </summary>
	void MovePrev () {
		KillTween();

		UIStageIndicatorContent targetData = ListContents[ListContents.Count - 1];
		ListContents.RemoveAt(ListContents.Count - 1);
		ListContents.Insert(0, targetData);


		
		for (int i = 1; i < ListContents.Count; i++) {
			UIStageIndicatorContent iic = ListContents[i];
			
			float newDeg = -140;
			if (i == 1) {
				newDeg = 0;
			}
			
			iic.gameObject.GetComponent<RectTransform>().DOLocalMoveY(newDeg, 0.28f, false).SetEase(Ease.InOutSine);
		}
		
		Vector3 newTargetPos = targetData.gameObject.GetComponent<RectTransform>().localPosition;
		newTargetPos.y = 140;
		targetData.gameObject.GetComponent<RectTransform>().localPosition = newTargetPos;
	}
	
	/// <summary>
	/// [A, B, C] becomes [B, C, A]: B slides to 140 and C to 0, while A jumps to -140 with no
	/// tween.
	/// </summary>
	void MoveNext () {
		KillTween();
		
		UIStageIndicatorContent targetData = ListContents[0];
		ListContents.RemoveAt(0);
		ListContents.Add(targetData);
		
		for (int i = 0; i < ListContents.Count - 1; i++) {
			UIStageIndicatorContent iic = ListContents[i];
			
			float newDeg = 140;
			if (i == 1) {
				newDeg = 0;
			}
			
			iic.gameObject.GetComponent<RectTransform>().DOLocalMoveY(newDeg, 0.28f, false).SetEase(Ease.InOutSine);
		}
		
		Vector3 newTargetPos = targetData.gameObject.GetComponent<RectTransform>().localPosition;
		newTargetPos.y = -140;
		targetData.gameObject.GetComponent<RectTransform>().localPosition = newTargetPos;
	}
}
