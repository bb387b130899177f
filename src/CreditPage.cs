/*
 * Credit screen button handlers: each opens an external link through Application.OpenURL and then
 * reports the tap as an analytics event through the GAManager singleton.
 */
using UnityEngine;
using DG.Tweening;
using MoreMountains.Tools;

/// <summary>
/// CreditPage
/// </summary>
public class CreditPage : MonoBehaviour
{
	private void Start()
	{
	}

	public void OnClickTwitterButton()
	{
		Application.OpenURL (Const.CREDIT_URL_TWITTER);

		//GA Report Twitter
		PersistentSingleton<GAManager>.Instance.TrackEvent(GAManager.GA_CATEGORY_TAP, GAManager.GA_ACTION_LINK_TWITTER_SSK);
	}

	public void OnClickMailButton()
	{
		string subject = "Fill6";
		string body = string.Empty;
		// Builds a mail link with a fixed subject and an empty body, so the URL ends in "&body=".
		Application.OpenURL (Const.CREDIT_MAIL_TO + "?subject=" + subject + "&body=" + body);


		//GA Report Mail
		PersistentSingleton<GAManager>.Instance.TrackEvent(GAManager.GA_CATEGORY_TAP, GAManager.GA_ACTION_LINK_EMAIL);
	}
}
