/*
 * Animates loading dots. Start gives each dot a color between END_COLOR and START_COLOR, then
 * begins a coroutine chain that every 0.15 s rotates the dot list by one and repaints the dots.
 * The colors therefore travel along the dots. StopLoading ends the chain and hides the object.
 */
using System.Collections.Generic;
using System.Collections;
using DG.Tweening;

using UnityEngine;
using UnityEngine.UI;

public class UILoading : MonoBehaviour
{
	public List<Image> ListDotImages;
	public List<Color32> ListDotColors;

	private readonly static Color32 START_COLOR = new Color32 (144, 89, 0, 255);
	private readonly static Color32 END_COLOR = new Color32 (255, 209, 19, 255);

	private bool enableAnimation = true;

	void Start ()
	{
		ListDotColors = new List<Color32>();
		for (var i = 0; i < ListDotImages.Count; i++)
		{
			// Dot i is i/count of the way from END_COLOR to START_COLOR. With 8 dots the first
			// gets END_COLOR and the last 7/8 of the way, so START_COLOR itself never appears.
			ListDotColors.Add ((Color32)Color.Lerp (END_COLOR, START_COLOR, i / (float)ListDotImages.Count));
		}

		var num = 0;
		foreach( Color32 item in ListDotColors)
		{
			ListDotImages [num].color = item;
			num++;
		}

		StartLoading ();
	}

	public void StartLoading()
	{
		enableAnimation = true;
		StartCoroutine ("NextStep");
	}
	public void StopLoading()
	{
		enableAnimation = false;
		// Deactivating also halts the running coroutine, and Unity will not start a coroutine on
		// an inactive object.
		this.gameObject.SetActive (false);

	}
	private IEnumerator NextStep()
	{
		yield return new WaitForSeconds (0.15f);

		var dot = ListDotImages [0];
		ListDotImages.RemoveAt (0);
		ListDotImages.Add (dot);

		// The color slots stay fixed while the images shift, so the image that was second takes
		// the first color. Indexes 0 to 7 need at least eight dots.
		ListDotImages [0].color = ListDotColors[0];
		ListDotImages [1].color = ListDotColors[1];
		ListDotImages [2].color = ListDotColors[2];
		ListDotImages [3].color = ListDotColors[3];
		ListDotImages [4].color = ListDotColors[4];
		ListDotImages [5].color = ListDotColors[5];
		ListDotImages [6].color = ListDotColors[6];
		ListDotImages [7].color = ListDotColors[7];
		DoNextStep ();
	}
	public void DoNextStep()
	{
		if (enableAnimation)
		{
			StartCoroutine ("NextStep");
		}
	}
}
