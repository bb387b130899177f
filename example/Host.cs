using System;
using System.Collections.Generic;
using System.Linq;
using System.Reflection;
using UnityEngine;
using UnityEngine.EventSystems;
using UnityEngine.SceneManagement;
using UnityEngine.UI;

/// <summary>
/// Does Unity's part for the start program and the tests: a fresh world, the first scene, frames, drags and taps
/// on the screen, taps on objects by Class.field, and the screen as text.
/// </summary>
public class Host
{
	int urlsShown, adsShown, sharesShown, sessionsShown, screensShown, eventsShown;
	string lastPurchase;
	readonly List<string> bannerStates = new List<string>();

	public Host(string scene = "100_BootScene", string dataPath = null, string savePath = null)
	{
		Assembly.Load("Game");
		Engine.Reset(dataPath, savePath);
		SceneManager.LoadScene(scene);
		Engine.Step();
	}

	public void Wait(float seconds) { Engine.RunFor(seconds); }

	/// <summary>A drag across the screen from its centre, then the release.</summary>
	public void Swipe(string direction)
	{
		float dx = direction.EndsWith("left") ? -1 : direction.EndsWith("right") ? 1 : throw new ArgumentException(direction);
		float dy = direction.StartsWith("up") ? 1 : direction.StartsWith("down") ? -1 : throw new ArgumentException(direction);
		var centre = new Vector2(Screen.width / 2f, Screen.height / 2f);
		Input.SetPointer(centre, true);
		Engine.Step();
		for (int i = 1; i <= 8; i++)
		{
			Input.SetPointer(centre + new Vector2(dx, dy) * (40f * i), true);
			Engine.Step();
		}
		Input.SetPointer(centre + new Vector2(dx, dy) * 320f, false);
		Engine.Step();
	}

	/// <summary>A press and release on the screen's centre.</summary>
	public void TapScreen()
	{
		var centre = new Vector2(Screen.width / 2f, Screen.height / 2f);
		Input.SetPointer(centre, true);
		Engine.Step();
		Input.SetPointer(centre, false);
		Engine.Step();
	}

	/// <summary>The object in that field of the live instance of Class; a further part names a field, a list item by
	/// number or a child object by name (Class.field.3, Class.ChildName).</summary>
	public GameObject Find(string classDotField)
	{
		var parts = classDotField.Split('.');
		var type = Wiring.ComponentType(parts[0]) ?? throw new ArgumentException("no class " + parts[0]);
		var live = UnityEngine.Object.FindObjectsOfType(type).FirstOrDefault() ?? throw new InvalidOperationException("no live " + parts[0]);
		object value = live;
		foreach (var name in parts.Skip(1))
		{
			var f = value.GetType().GetField(name, BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic | BindingFlags.FlattenHierarchy);
			var child = f == null ? ((value as Component)?.transform ?? (value as GameObject)?.transform)?.Find(name) : null;
			if (f != null) value = f.GetValue(value);
			else if (value is System.Collections.IList list && int.TryParse(name, out int i) && i >= 0 && i < list.Count) value = list[i];
			else value = child?.gameObject ?? throw new ArgumentException("no field, item or child " + name + " in " + value.GetType().Name);
		}
		return value as GameObject ?? (value as Component)?.gameObject ?? throw new InvalidOperationException(classDotField + " is empty");
	}

	public void Tap(string classDotField)
	{
		EventSystem.Tap(Find(classDotField));
		Engine.Step();
	}

	public void Type(string classDotField, string text)
	{
		EventSystem.Type(Find(classDotField), text);
		Engine.Step();
	}

	/// <summary>The text of every active Text in hierarchy order.</summary>
	public List<string> Texts()
	{
		var texts = new List<string>();
		foreach (var root in SceneRoots())
			foreach (var t in root.GetComponentsInChildren<Text>())
				if (t.enabled && !string.IsNullOrEmpty(t.text)) texts.Add(t.text);
		return texts;
	}

	static IEnumerable<GameObject> SceneRoots()
	{
		return UnityEngine.Object.FindObjectsOfType<Transform>().Select(t => t.root.gameObject).Distinct();
	}

	/// <summary>What the stand-ins recorded since the last call: addresses opened, shares, ads shown, purchase answers, banners shown or hidden, analytics sent.</summary>
	public List<string> Records()
	{
		var lines = new List<string>();
		foreach (var url in Application.OpenedURLs.Skip(urlsShown)) lines.Add("opened: " + url);
		urlsShown = Application.OpenedURLs.Count;
		if (SocialConnector.SocialConnector.ShareCount > sharesShown)
			lines.Add("shared: " + SocialConnector.SocialConnector.LastText + " | " + SocialConnector.SocialConnector.LastUrl + " | " + SocialConnector.SocialConnector.LastImagePath);
		sharesShown = SocialConnector.SocialConnector.ShareCount;
		foreach (var ad in UnityEngine.Advertisements.Advertisement.StandInLog.Skip(adsShown)) lines.Add(ad);
		adsShown = UnityEngine.Advertisements.Advertisement.StandInLog.Count;
		var purchase = UnityEngine.Purchasing.StandInStore.LastAnswer;
		if (purchase != null && purchase != lastPurchase) lines.Add("purchase: " + purchase);
		lastPurchase = purchase;
		var banners = GoogleMobileAds.Api.BannerView.StandInBanners;
		for (int i = 0; i < banners.Count; i++)
		{
			string state = "banner " + (i + 1) + " " + banners[i].StandInAdUnitId + ": " + (banners[i].StandInDestroyed ? "destroyed" : banners[i].StandInShown ? "shown" : "hidden");
			if (i == bannerStates.Count) bannerStates.Add(null);
			if (bannerStates[i] != state) lines.Add(state);
			bannerStates[i] = state;
		}
		var ga = UnityEngine.Object.FindObjectOfType<GoogleAnalyticsV4>();
		if (ga != null)
		{
			foreach (var s in ga.StandInSessions.Skip(sessionsShown)) lines.Add("analytics session: " + s);
			foreach (var s in ga.StandInScreens.Skip(screensShown)) lines.Add("analytics screen: " + s);
			foreach (var e in ga.StandInEvents.Skip(eventsShown)) lines.Add("analytics event: " + e);
			sessionsShown = ga.StandInSessions.Count;
			screensShown = ga.StandInScreens.Count;
			eventsShown = ga.StandInEvents.Count;
		}
		return lines;
	}

	public string Show() { return string.Join(Environment.NewLine, Texts().Concat(Records())); }
}
