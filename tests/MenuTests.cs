/*
 * Covers the menu layer: escape pausing, menu parent chains and saving, dropdown scrolling, image
 * fades, the FPS counter and saved video settings. Each test builds its own objects with Make and
 * checks the static or component state after stepping frames or seconds.
 */
using TMPro;
using UnityEngine;
using UnityEngine.EventSystems;
using UnityEngine.InputSystem;
using UnityEngine.UI;
using Xunit;

public class MenuTests : SceneTest {
	[Fact]
	public void EscapeOpensThePauseMenuAndClosesIt() {
		GameObject ui = Make("UI");
		ui.AddComponent<TimeScaler>();
		PauseMenu pause = ui.AddComponent<PauseMenu>();
		pause.pauseMenu = Make("Pause", ui).AddComponent<UI_Menu>();
		pause.pauseMenu.DeactivateMenu();
		Frames(1);
		// The first press opens the menu and pauses, with timeScale 0. The second closes it and
		// restores 1, so the expected float is i.
		for (int i = 0; i < 2; i++) {
			Keyboard.current.escapeKey.Press();
			Frames(1);
			Keyboard.current.escapeKey.Release();
			Frames(1);
			Assert.Equal((i == 0, i == 0, i == 0, (float)i), (pause.pauseMenu.gameObject.activeSelf, PauseMenu.isPaused, DuoController.universalPause, Time.timeScale));
		}
	}

	[Fact]
	public void MenuParentsRefuseCyclesAndApplySaves() {
		UI_Menu a = Make("A").AddComponent<UI_Menu>(), b = Make("B").AddComponent<UI_Menu>(), c = Make("C").AddComponent<UI_Menu>();
		b.parent = a;
		// Activating c from b makes b its parent, giving the chain c → b → a.
		c.ActivateMenu(b);
		// Setting a's parent to c would close a loop a → c → b → a, and b.parent = b loops on
		// itself. Both are refused, so a stays root and b keeps a.
		a.parent = c;
		b.parent = b;
		c.DeactivateMenu();
		Assert.True(a.isRoot);
		Assert.Equal((a, b, false), (b.parent, c.parent, c.gameObject.activeSelf));
		int applied = 0, saves = PlayerPrefs.saveCount;
		a.Apply += () => applied++;
		a.SetDirty();
		// ApplySettings raises Apply once, saves PlayerPrefs once and clears dirty.
		a.ApplySettings();
		Assert.Equal((1, saves + 1, false), (applied, PlayerPrefs.saveCount, a.dirty));
	}

	static RectTransform Rect(Component parent, float height, float y = 0) {
		RectTransform rect = Make("Rect", parent.gameObject).AddComponent<RectTransform>();
		rect.sizeDelta = new Vector2(100, height);
		rect.localPosition = new Vector3(0, y, 0);
		return rect;
	}

	[Fact]
	public void SelectingAHiddenDropdownItemScrollsItIntoView() {
		GameObject list = Make("List");
		ScrollRect scroll = list.AddComponent<ScrollRect>();
		list.AddComponent<EventSensitiveScrollRect>();
		// Gives a 200-tall viewport over 1000-tall content holding one item far down and one near
		// the top.
		scroll.content = Rect(scroll.viewport = Rect(scroll, 200), 1000);
		DropdownMover far = Rect(scroll.content, 50, -500).gameObject.AddComponent<DropdownMover>();
		DropdownMover near = Rect(scroll.content, 50, -100).gameObject.AddComponent<DropdownMover>();
		Frames(1);
		Vector2 Select(DropdownMover item, float at) {
			scroll.normalizedPosition = new Vector2(0.5f, at);
			item.OnSelect(new BaseEventData { selectedObject = item.gameObject });
			return scroll.normalizedPosition;
		}
		// Selecting the far item scrolls just enough to show it: 0.575 from the top and 0.425 from
		// the bottom, mirrored about 0.5. X is set to 0. The visible near item leaves the position
		// untouched.
		Assert.Equal(new Vector2(0, 0.575f), Select(far, 1));
		Assert.Equal(new Vector2(0, 0.425f), Select(far, 0));
		Assert.Equal(new Vector2(0.5f, 1), Select(near, 1));
	}

	[Fact]
	public void ImageFadesRunInRealTimeAndResumeFromAnInterruptedFade() {
		Image image = Make("Fade").AddComponent<Image>();
		image.color = new Color(0, 0, 0, 0.8f);
		UI_ImageFade fade = image.gameObject.AddComponent<UI_ImageFade>();
		Frames(1);
		Assert.False(image.enabled);
		Time.timeScale = 0;
		// Fades run with timeScale at 0 and end at the image's original alpha of 0.8.
		fade.SetFade(true);
		Seconds(1.1f);
		Assert.True(image.enabled && fade.isActive);
		Assert.Equal(0.8f, image.color.a, 4);
		fade.SetFade(false);
		Seconds(0.5f);
		float stopped = image.color.a;
		// Reversing mid-fade starts from the alpha reached, not from an end, and then climbs back
		// to 0.8.
		fade.SetFade(true);
		Frames(2);
		Assert.Equal(stopped, image.color.a);
		Seconds(1.1f);
		Assert.Equal(0.8f, image.color.a, 4);
		fade.SetFade(false);
		// After this pair of calls the image ends disabled and inactive.
		fade.SetFade(true, false);
		Seconds(1.1f);
		Assert.False(image.enabled || fade.isActive);
	}

	[Fact]
	public void ImageVisibleOnAwakeFadesOut() {
		Image image = Make("Fade").AddComponent<Image>();
		UI_ImageFade fade = image.gameObject.AddComponent<UI_ImageFade>();
		fade.activeOnAwake = true;
		Frames(1);
		Assert.True(image.enabled);
		// An image active on awake fades to alpha 0 and is then disabled.
		fade.SetFade(false);
		Seconds(1.1f);
		Assert.Equal((false, 0f), (image.enabled, image.color.a));
	}

	[Fact]
	public void F3TogglesTheSavedFPSCounter() {
		// The saved flag turns the frame on even though it starts inactive. F3 hides it and saves
		// 0.
		PlayerPrefs.SetInt("FPS_Counter", 1);
		GameObject hud = Make("HUD");
		FPSDisplay fps = hud.AddComponent<FPSDisplay>();
		fps.frame = Make("Frame", hud);
		fps.display = fps.frame.AddComponent<TextMeshProUGUI>();
		fps.frame.SetActive(false);
		TMP_Text copy = Make("Shadow", hud).AddComponent<TextMeshProUGUI>();
		copy.gameObject.AddComponent<CopyTextMeshPro>().sourceText = fps.display;
		// The shadow text mirrors the counter's formatted text after ten frames.
		Frames(10);
		Assert.True(fps.frame.activeSelf);
		Assert.Equal("13.0 ms (77 fps)", copy.text);
		Keyboard.current.f3Key.Press();
		Frames(1);
		Assert.False(fps.frame.activeSelf);
		Assert.Equal(0, PlayerPrefs.GetInt("FPS_Counter", 1));
	}

	[Fact]
	public void SavedVideoSettingsApplyAtStartAndTheLimiterOnEnable() {
		PlayerPrefs.SetInt("Full", 0);
		PlayerPrefs.SetInt("ResWidth", 1280);
		PlayerPrefs.SetInt("ResHeight", 720);
		GameObject settings = Make("Settings");
		VideoManager video = settings.AddComponent<VideoManager>();
		video.fullscreen = new BoolPreferences { key = "Full" };
		// The saved Full = 0 and Res 1280×720 apply in the first frame, and vsync falls back to
		// its default of off.
		video.vsync = new BoolPreferences { setting = BoolPreferences.Setting.vsync, key = "VSync", defaultValue = false };
		video.resolution.key = "Res";
		Frames(1);
		Assert.Equal((false, 0, 1280, 720), (Screen.fullScreen, QualitySettings.vSyncCount, Screen.width, Screen.height));
		// The limiter sets vSyncCount to 1 when it is enabled.
		settings.AddComponent<FPSLimiter>();
		Frames(1);
		Assert.Equal(1, QualitySettings.vSyncCount);
	}
}
