/*
 * Draws a full-screen fade with a one-pixel texture stretched over the screen: FadeStart sets a
 * clear-to-black fade, Update advances the shared counter each frame, and OnGUI turns that counter
 * into a colour. On reaching black, the fade either stops and runs OnCompFade, or, with no
 * callback, continues from black back to clear and then destroys its texture and this component.
 */
using UnityEngine;

public class FadeTransition : MonoBehaviour {
	#region 必要変数
	Texture2D tex2d;                        // フェード用の白テクスチャ

	private float fadeCount;				// フェード用のカウンタ
	private float fadeTime;					// フェードする時間

	private Color colorStart;				// 色のスタート値
	private Color colorTarget;				// 色のターゲット値

	public System.Action OnCompFade;				//フェード完了時にコールバック


	bool bFade = false;
	#endregion

	#region 毎フレーム処理
	void Start ()
	{
	}

	void Update ()
	{
		fadeCount += Time.deltaTime;
	}
	#endregion

	#region フェード処理
	void OnGUI()
	{
		if(bFade)
		{
			float alpha;
			if(fadeTime == 0.0f)
			{
				alpha = 1.0f;
			}
			else
			{
				// Color.Lerp clamps this ratio to 0..1; for example, fadeTime 0.5 and fadeCount
				// 0.25 give alpha 0.5, half-opaque black.
				alpha = fadeCount / fadeTime;
			}


			Color curColor = Color.Lerp (colorStart, colorTarget, alpha);

			//黒い画面になったらフェード達成？
			if (curColor == Color.black) {

				// Swapping the colours and zeroing the counter reverses the fade.
				colorStart = Color.black;
				colorTarget = Color.clear;
				fadeCount = 0;

				if(OnCompFade != null)
				{
					bFade = false;
					OnCompFade();
				}


			}

			// 透明になっても投げ続けるので、最終回チェックし、オブジェクトを消す
			if (fadeCount != 0  && curColor == Color.clear ) {
				Destroy(tex2d);
				Destroy(this);
			}


			// アルファ値が 0 以下なら処理しない
			if (curColor.a <= 0.0f) return;

			GUI.depth = 0;
			tex2d.SetPixel(0, 0, curColor);
			tex2d.Apply();
			GUI.DrawTexture(new Rect(0, 0, Screen.width, Screen.height), tex2d);
		}

	}
	#endregion

	void OnApplicationQuit ()
	{
		Destroy(tex2d);
	}

	public void FadeStart(float time)
	{
		tex2d = new Texture2D(1, 1, TextureFormat.ARGB32, false);
		fadeTime = time;
		fadeCount = 0;
		colorStart = Color.clear;
		colorTarget = Color.black;
		bFade = true;
	}



}
