/*
 * Shows a speech-bubble popup in one of five modes: a single line closed by a tap, a plain string
 * with no callback, a line that hides itself after a delay, or a sequence of localized keys or raw
 * strings advanced one per tap. Each show slides the frame from y 420 down to 350 over 0.45 s,
 * sets the text and then calls SetFontAndFontSize, which reads that text. OnTapScreen serves the
 * three tap modes; each keeps its own callback field and counts as active while that field is
 * non-null.
 */
using UnityEngine;
using System;
using System.Collections;
using UnityEngine.UI;
using DG.Tweening;
/// <summary>
/// UIで使われるポップアップメッセージ。ミズテトのセリフの吹き出しなど
/// </summary>
public class UIWordPopup : MonoBehaviour {

	public Image PopupFrameImage;	// フレーム
	public RectTransform PopupFrameRt;	// フレームのRT（アニメで必要）
	public GameObject NextIndicator;	// ネクスト矢印
	public RectTransform NextIndicatorRt;	// ネクスト矢印のRT（アニメで必要）
	public Text WordLabel;	// セリフのテキスト
	private System.Action tapAction;	// 画面タップ時のアクション
	private System.Action autoHideAction;	// 自動非表示時のアクション
	private System.Action seqKeyAction;	// 複数セリフ用。シーケンスキーバージョン
	private int seqKeyIndex;
	private LocalizeKeys[] seqWordKeys;	// 複数セリフのキー
	private System.Action seqStringsAction;	// 複数セリフ用。変数入力バージョン
	private int seqStringsIndex;
	private string[] seqWordStrings;	// 複数セリフの変数文
	private float defFontSize = 34;
	private Color32 LabelColorDark = new Color32(58, 60, 63, 255);
	private Color32 FrameColorLight = new Color32(245, 248, 250, 255);
	private Color32 LabelColorLight = new Color32(244, 244, 244, 255);
	private Color32 FrameColorDark = new Color32(45, 45, 45, 255);

	// 自動非表示までの待ち時間
	private float autoHideWaitDuration = 1.5f;
	/// <summary>
	/// フローテキストのフォントを決める。日本語ならフォントサイズ変える
	/// </summary>
	private void SetFontAndFontSize(){
		// Japanese text uses 90% of the 34 default, (int)30.6 = 30, with line spacing 1.2; other
		// languages keep 34 at spacing 1.4.
		if (DataManager.Instance.SelectedLanguage == Const.LANG_JAPANESE) {
			WordLabel.font = Localizer.Font_Jp;
			WordLabel.fontSize = (int)(defFontSize * 0.9f);
			WordLabel.lineSpacing = 1.2f;
		} else {
			WordLabel.font = Localizer.Font_En;
			WordLabel.fontSize = (int)defFontSize;
			WordLabel.lineSpacing = 1.4f;
		}
		// Colors are reset to dark text on a light frame each time, so a dark style from the
		// previous line does not carry over.
		WordLabel.color = LabelColorDark;
		PopupFrameImage.color = FrameColorLight;

		string label = WordLabel.text;
		int getNum = 0;
		bool isNumber = (int.TryParse (label, out getNum));
		// The dark style, light text on a dark frame, is chosen when the text parses as an int,
		// such as "3" or "-12", or equals the localized text of one of the listed keys.
		if (isNumber || 
			label == Localizer.GetLocalizedString(LocalizeKeys.WordMonolithSay0_0)||
			label == Localizer.GetLocalizedString(LocalizeKeys.WordMonolithSay0_1)||
			label == Localizer.GetLocalizedString(LocalizeKeys.WordMonolithSay1_0)||
			label == Localizer.GetLocalizedString(LocalizeKeys.WordMonolithSay1_1)||
			label == Localizer.GetLocalizedString(LocalizeKeys.WordMonolithSay2_0)||
			label == Localizer.GetLocalizedString(LocalizeKeys.WordMonolithSay2_1)||
			label == Localizer.GetLocalizedString(LocalizeKeys.WordMonolithSay3_0)||
			label == Localizer.GetLocalizedString(LocalizeKeys.WordMonolithSay3_1)||
			label == Localizer.GetLocalizedString(LocalizeKeys.WordMonolithSay4_0)||
			label == Localizer.GetLocalizedString(LocalizeKeys.WordMonolithSay4_1)||
	
			label == Localizer.GetLocalizedString(LocalizeKeys.WordFirstEnding0_0)||	// 最初から
			label == Localizer.GetLocalizedString(LocalizeKeys.WordFirstEnding0_1)||	// 最初から
			label == Localizer.GetLocalizedString(LocalizeKeys.WordFirstEnding0_2)||	// 思い出
			label == Localizer.GetLocalizedString(LocalizeKeys.WordFirstEnding0_3)||	// 思い出
			label == Localizer.GetLocalizedString(LocalizeKeys.WordFirstEnding0_4)||	// この世界
			label == Localizer.GetLocalizedString(LocalizeKeys.WordFirstEnding0_5)||	// この世界
			label == Localizer.GetLocalizedString(LocalizeKeys.WordFirstEnding0_6)||	// ツクシ
			label == Localizer.GetLocalizedString(LocalizeKeys.WordFirstEnding0_7)		// ツクシ
		) {

			WordLabel.color = LabelColorLight;
			PopupFrameImage.color = FrameColorDark;
		}

	}
	/// <summary>
	/// 表示のタップから非表示
	/// </summary>
	public void OnTapScreen () {
		if (tapAction != null) {
			AudioPlayer.PlaySe (Const.SE_TAP_FILL);
			System.Action action = tapAction;
			// Cleared and hidden before the call, so a later tap cannot run the same callback twice
			// and a popup that the callback shows next stays.
			tapAction = null;
			this.gameObject.SetActive(false);
			action ();
		}
		// The three branches are tested one after another, not as else-if, so every mode whose
		// callback is set reacts to the same tap.
		if (seqKeyAction != null) {
			AudioPlayer.PlaySe (Const.SE_TAP_FILL);
			// With three keys, the first two taps move to index 1 and then 2, and the third runs
			// the callback; the index goes back to 0 for the next sequence.
			if (seqKeyIndex == seqWordKeys.Length - 1) {
				seqKeyIndex = 0;
				System.Action action = seqKeyAction;
				seqKeyAction = null;
				this.gameObject.SetActive(false);
				action ();
			} else {
				seqKeyIndex++;
				WordLabel.text = Localizer.GetLocalizedString (seqWordKeys[seqKeyIndex]);
				SetFontAndFontSize();
				Sequence seq = DOTween.Sequence();
				// Nudges the next arrow up to y -45 and back to -60 over 0.22 s to mark the new
				// line.
				seq.Append(NextIndicatorRt.DOLocalMoveY(-45, 0.14f).SetEase(Ease.OutExpo));
				seq.Append(NextIndicatorRt.DOLocalMoveY(-60, 0.08f).SetEase(Ease.InExpo));
			}
		}
		if (seqStringsAction != null) {
			AudioPlayer.PlaySe (Const.SE_TAP_FILL);
			// Same flow as the key sequence, but the strings are shown as given, without
			// localizing.
			if (seqStringsIndex == seqWordStrings.Length - 1) {
				seqStringsIndex = 0;
				System.Action action = seqStringsAction;
				seqStringsAction = null;
				this.gameObject.SetActive(false);
				action ();
			} else {
				seqStringsIndex++;
				WordLabel.text = seqWordStrings [seqStringsIndex];
				SetFontAndFontSize();
				Sequence seq = DOTween.Sequence();
				seq.Append(NextIndicatorRt.DOLocalMoveY(-45, 0.14f).SetEase(Ease.OutExpo));
				seq.Append(NextIndicatorRt.DOLocalMoveY(-60, 0.08f).SetEase(Ease.InExpo));
			}
		}
	}
	/// <summary>
	/// タップ時の表示
	/// </summary>
	/// <param name="wordKey">表示文字列キー</param>
	/// <param name="tapCallBack">タップ時アクション</param>
	public void ShowTapHide(LocalizeKeys wordKey, System.Action tapCallBack){
		// The anchored y is reset to 420 first, so the slide to 350 replays from the same start
		// even when the popup is already on screen.
		PopupFrameRt.anchoredPosition = new Vector3 (0, 420);
		PopupFrameRt.DOAnchorPosY (350, 0.45f).SetEase (Ease.OutQuart);

		WordLabel.text = Localizer.GetLocalizedString(wordKey);
		SetFontAndFontSize();

		// OnTapScreen clears this just before running it, so the callback runs at most once per
		// show.
		tapAction = tapCallBack;
		NextIndicator.SetActive (true);
		gameObject.SetActive (true);
	}

	/// <summary>
	/// 文字列だけを渡す。ミズテトの最終画面に使用
	/// </summary>
	/// <param name="wordStr">Word string.</param>
	public void ShowWithString(string wordStr){
		PopupFrameRt.anchoredPosition = new Vector3 (0, 420);
		PopupFrameRt.DOAnchorPosY (350, 0.45f).SetEase (Ease.OutQuart);

		WordLabel.text = wordStr;
		SetFontAndFontSize();

		// Sets no callback and hides the arrow, so a tap does not close the popup through this
		// mode.
		NextIndicator.SetActive (false);
		gameObject.SetActive (true);
	}

	/// <summary>
	/// 自動非表示
	/// </summary>
	public void ShowAutoHide(LocalizeKeys wordKey, System.Action autoHideCallBack, float waitDuration = 1.5f){
		// Kept in a field because WaitForAutoHide reads it when its wait starts; the default is
		// 1.5 s.
		autoHideWaitDuration = waitDuration;
		PopupFrameRt.anchoredPosition = new Vector3 (0, 420);
		PopupFrameRt.DOAnchorPosY (350, 0.45f).SetEase (Ease.OutQuart);

		WordLabel.text = Localizer.GetLocalizedString(wordKey);
		SetFontAndFontSize();

		autoHideAction = autoHideCallBack;
		NextIndicator.SetActive (false);
		// The object is activated before StartCoroutine because Unity cannot start a coroutine on
		// an inactive object.
		gameObject.SetActive (true);
		// Started by name, so renaming WaitForAutoHide breaks this call without a compile error.
		// A wait still running for an earlier popup is stopped, so it cannot hide this one early.
		StopCoroutine("WaitForAutoHide");
		StartCoroutine("WaitForAutoHide");
	}
	private IEnumerator WaitForAutoHide(){
		yield return new WaitForSeconds (autoHideWaitDuration);
		// Deactivating the object stops its coroutines, so if Hide or a tap hides the popup first,
		// this callback never runs.
		if (autoHideAction != null) {
			autoHideAction ();
			autoHideAction = null;
		}
		this.gameObject.SetActive(false);
	}


	/// <summary>
	/// シーケンスキーバージョン
	/// </summary>
	public void ShowSeqKeysTapHide (LocalizeKeys[] _seqWordKeys, System.Action _seqKeyAction)
	{
		// The array needs at least one entry, because element 0 is shown at once.
		seqWordKeys = _seqWordKeys;
		seqKeyAction = _seqKeyAction;
		seqKeyIndex = 0;

		PopupFrameRt.anchoredPosition = new Vector3 (0, 420);
		PopupFrameRt.DOAnchorPosY (350, 0.45f).SetEase (Ease.OutQuart);

		WordLabel.text = Localizer.GetLocalizedString(seqWordKeys[seqKeyIndex]);
		SetFontAndFontSize();

		NextIndicator.SetActive (true);
		gameObject.SetActive (true);
	}

	/// <summary>
	/// シーケンス文字列バージョン（最終エンディング用に特別作った）
	/// </summary>
	/// <param name="_seqWordStrings">Seq word strings.</param>
	/// <param name="_seqStringsAction">Seq strings action.</param>
	public void ShowSeqStringsTapHide (string[] _seqWordStrings, System.Action _seqStringsAction)
	{
		seqWordStrings = _seqWordStrings;
		seqStringsAction = _seqStringsAction;
		seqStringsIndex = 0;

		PopupFrameRt.anchoredPosition = new Vector3 (0, 420);
		PopupFrameRt.DOAnchorPosY (350, 0.45f).SetEase (Ease.OutQuart);

		WordLabel.text = seqWordStrings[seqStringsIndex];
		SetFontAndFontSize();

		NextIndicator.SetActive (true);
		gameObject.SetActive (true);
	}

	public void Hide ()
	{
		gameObject.SetActive (false);
	}
}
