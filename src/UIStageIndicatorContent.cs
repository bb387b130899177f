/*
 * Displays one slot of the stage indicator: a stage number, a lock or unlock icon and up to three
 * stars. SetContentData sets the static view from the stage state and score. The animated methods
 * pop stars with a sound effect and fire the parent's matching emitter for each star, so parent
 * must be set first, as UIStageIndicator.Init does.
 */
using UnityEngine;
using System.Collections;
using DG.Tweening;
using UnityEngine.UI;

public class UIStageIndicatorContent : MonoBehaviour {
	public Image LockIcon;
	public GameObject Star1;
	public GameObject Star2;
	public GameObject Star3;

	public Text StageLabel;
	
	public RectTransform LockIconRt;
	
	public Sprite LockSp;
	public Sprite UnLockSp;

	
	/// <summary>
	/// Assigned by UIStageIndicator.Init; used to reach the three particle emitters.
	/// </summary>
	public UIStageIndicator parent;

	/// <summary>
	/// A locked stage shows the lock sprite. A cleared stage shows stars for a score of 1 to 3, and
	/// other scores leave the stars as they were. An uncleared stage hides all stars, and if it is
	/// playable it shows the unlock sprite.
	/// </summary>
	public void SetContentData (int stageId) {
		int stageStateBits = StageDataManager.GetStageStateCell(stageId);
		
		if ((stageStateBits & BitFlags.BIT_STAGE_STATE_LOCKED) != 0) {
			LockIcon.gameObject.SetActive(true);
			LockIcon.sprite = LockSp;
		} else {
			LockIcon.gameObject.SetActive(false);
		}
		
		if ((stageStateBits & BitFlags.BIT_STAGE_STATE_CLEARED) != 0) {
			int tmpScore = StageDataManager.GetStageScoreCell(stageId);
			if (tmpScore == 1) {
				Star1.SetActive(true);
				Star2.SetActive(false);
				Star3.SetActive(false);
			} else if (tmpScore == 2) {
				Star1.SetActive(true);
				Star2.SetActive(true);
				Star3.SetActive(false);
			} else if (tmpScore == 3) {
				Star1.SetActive(true);
				Star2.SetActive(true);
				Star3.SetActive(true);
			}
		} else {
			Star1.SetActive(false);
			Star2.SetActive(false);
			Star3.SetActive(false);
			
			if ((stageStateBits & BitFlags.BIT_STAGE_STATE_PLAYABLE) != 0) {
				LockIcon.gameObject.SetActive(true);
				LockIcon.sprite = UnLockSp;
			}
			
		}
		
		
		
		// The label is one-based: stage id 0 shows "1".
		StageLabel.text = (stageId + 1).ToString();
	}
	
	public void SetStageId (int stageId) {
		StageLabel.text = (stageId + 1).ToString();
	}
	
	public void SetUnLockIcon () {
		Star1.SetActive(false);
		Star2.SetActive(false);
		Star3.SetActive(false);
		LockIcon.gameObject.SetActive(true);
		LockIcon.sprite = UnLockSp;
	}
	
	public void FlyOutUnLockIconAnimation (int stageId) {
		AudioPlayer.PlaySe (Const.SE_UI_INDICATOR_UNLOCK);
		// The icon flies up to 150 over 0.2 s, then snaps back to 41 and hides, so it is in place
		// for the next SetUnLockIcon.
		LockIconRt.DOLocalMoveY(150, 0.2f).SetEase(Ease.InSine).OnComplete(
			delegate {
				Vector3 targetPos = LockIconRt.transform.localPosition;
				targetPos.y = 41;
				LockIconRt.transform.localPosition = targetPos;
				LockIcon.gameObject.SetActive(false);
			}
		);
	}
	
	public void ShowStarsAnimation (int stageId) {
		int stageStateBits = StageDataManager.GetStageStateCell(stageId);
		
		if ((stageStateBits & BitFlags.BIT_STAGE_STATE_CLEARED) != 0) {
			int tmpScore = StageDataManager.GetStageScoreCell(stageId);
			if (tmpScore == 1) {
				// For a score of 3 the stars pop in the order 3, 2, 1, each 0.2 s apart.
				ShowStar (Star1);
				Star2.SetActive(false);
				Star3.SetActive(false);
				parent.Emitter1.Shot();
			} else if (tmpScore == 2) {
				StartCoroutine ("WaitForShowStar2");
				Star3.SetActive(false);
			} else if (tmpScore == 3) {
				StartCoroutine ("WaitForShowStar3");
			}
		}
	}
	
	/// <summary>
	/// Only stars not yet active pop: a score rising from 1 to 3 pops star 3 and then star 2, and
	/// from 2 to 3 pops only star 3.
	/// </summary>
	public void RenewStarsAnimation (int stageId) {
		int stageStateBits = StageDataManager.GetStageStateCell(stageId);
		
		if ((stageStateBits & BitFlags.BIT_STAGE_STATE_CLEARED) != 0) {
			int tmpScore = StageDataManager.GetStageScoreCell(stageId);
			if (tmpScore == 2) {
				if (!Star2.activeInHierarchy) {
					ShowStar (Star2);
				}
				Star3.SetActive(false);
			} else if (tmpScore == 3) {
				if (!Star2.activeInHierarchy && !Star3.activeInHierarchy) {
					StartCoroutine("WaitForShowStar2And3");
				} else if (Star2.activeInHierarchy && !Star3.activeInHierarchy) {
					ShowStar (Star3);
				}
			}
		}
		
	}
	
	/// <summary>
	/// The star starts at twice its size and eases back to 1 over 0.4 s with an overshoot.
	/// </summary>
	void ShowStar (GameObject targetStar) {
		AudioPlayer.PlaySe (Const.SE_UI_INDICATOR_STAR);
		float effectTime = 0.4f;
		float scaleSize = 2.0f;
		
		targetStar.SetActive(true);
		targetStar.transform.localScale = new Vector3(scaleSize, scaleSize, scaleSize);
		targetStar.transform.DOScale(new Vector3(1, 1, 1), effectTime).SetEase(Ease.OutBack);
		
		if (targetStar == Star1) {
			parent.Emitter1.Shot();
		}
		if (targetStar == Star2) {
			parent.Emitter2.Shot();
		}
		if (targetStar == Star3) {
			parent.Emitter3.Shot();
		}
	}
	
	IEnumerator WaitForShowStar2 () {
		ShowStar (Star1);
		yield return new WaitForSeconds(0.2f);
		ShowStar (Star2);
	}
	
	IEnumerator WaitForShowStar3 () {
		ShowStar (Star3);
		yield return new WaitForSeconds(0.2f);
		ShowStar (Star2);
		yield return new WaitForSeconds(0.2f);
		ShowStar (Star1);
	}
	
	IEnumerator WaitForShowStar2And3 () {
		ShowStar (Star3);
		yield return new WaitForSeconds(0.2f);
		ShowStar (Star2);
	}
}
