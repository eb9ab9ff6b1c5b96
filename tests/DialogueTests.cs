/*
 * Checks the dialogue system. StoryTest builds a DialogueRunner with its controller and manager
 * from Yarn source, plus speakers that share one bubble prefab. The tests then drive conversations
 * with the E and space keys and check which bubble shows each line, how lines and speakers are
 * parsed, which speaker prompts, how nodes loop, and how bubbles type, resize, skip and close.
 */
using TMPro;
using UnityEngine;
using UnityEngine.InputSystem;
using UnityEngine.InputSystem.Controls;
using UnityEngine.UI;
using Xunit;
using Yarn.Unity;
using static DialogueManager;

/// <summary>Builders for dialogue scenes: a runner with its manager, speakers with bubbles.</summary>
public abstract class StoryTest : SceneTest {
	/// <summary>
	/// Set by Runner so that tests can start dialogue or check whether it is running.
	/// </summary>
	protected DialogueRunner runner;
	/// <summary>
	/// Cached bubble prefab, built on first use and shared by every speaker in the test.
	/// </summary>
	DialogueBubble bubble;

	/// <summary>
	/// Press and release land on separate frames, so the press is seen as a full tap before the
	/// next input.
	/// </summary>
	protected static void Tap(ButtonControl button) {
		button.Press();
		Frames(1);
		button.Release();
		Frames(1);
	}

	protected void Runner(string yarn) {
		GameObject go = Make("Dialogue");
		go.AddComponent<DialogueController>();
		go.AddComponent<DialogueManager>();
		// The runner is not added here; it is read from the object after the controller and
		// manager are added.
		runner = go.GetComponent<DialogueRunner>();
		runner.sourceText = new[] { yarn };
		// One frame after setting the source gives the runner a chance to load it before a test
		// starts dialogue.
		Frames(1);
	}

	protected DialogueSpeaker Speaker(GameObject go, string name, params string[] nodes) {
		if (!bubble) bubble = BubblePrefab();
		DialogueSpeaker speaker = go.AddComponent<DialogueSpeaker>();
		speaker.speakerName = name;
		speaker.conversationNodes = nodes;
		speaker.dialogueBubblePrefab = bubble;
		// An empty list of scene actions means talking to this speaker walks nobody anywhere.
		speaker.cutscene.sceneActions = new Cutscene.SceneAction[0];
		return speaker;
	}

	static DialogueBubble BubblePrefab() {
		GameObject root = Make("Bubble");
		DialogueBubble bubble = root.AddComponent<DialogueBubble>();
		bubble.bubbleAnimation = Rect(root, "Box");
		bubble.arrowAnimation = Rect(root, "Arrow");
		GameObject text = Make("Text", bubble.bubbleAnimation.rectTransform.gameObject);
		RectTransform rect = text.AddComponent<RectTransform>();
		rect.anchorMin = Vector2.zero;
		rect.anchorMax = Vector2.one;
		// The text stretches over the box and the -50 size delta takes 25 units off each edge.
		rect.sizeDelta = new Vector2(-50, -50);
		bubble.textBox = text.AddComponent<TextMeshProUGUI>();
		root.GetComponent<AudioSource>().clip = new AudioClip();
		Engine.MakePrefab(root);
		return bubble;
	}

	static DialogueBubble.RectAnimation Rect(GameObject parent, string name) {
		GameObject go = Make(name, parent);
		go.AddComponent<Image>();
		AnimationCurve curve = AnimationCurve.Linear(0, 0, 1, 1);
		return new DialogueBubble.RectAnimation { rectTransform = go.AddComponent<RectTransform>(), time = 0.1f, x = curve, y = curve };
	}
}

public class DialogueTests : StoryTest {
	/// <summary>
	/// One node with one line per speaker. The [smile] tag on the guard's line is expected to set
	/// the Smile animator bool.
	/// </summary>
	const string Node = "title: Talk\n---\nBotley: Hello.\nGuard: [smile]Halt!\n===";

	[Fact]
	public void TalkingToTheGuardShowsEachLineInItsSpeakersBubble() {
		World();
		DialogueSpeaker botley = Speaker(Player(), "Botley");
		botley.canSpeakAsPlayer = true;
		DialogueSpeaker guard = Speaker(Make("Guard", null, 1), "Guard", "Talk");
		guard.speakPromptPrefab = Engine.MakePrefab(Make("Prompt"));
		Animator face = guard.gameObject.AddComponent<Animator>();
		face.AddParameter("Smile", AnimatorControllerParameterType.Bool);
		Runner(Node);
		// Fifteen frames let the guard's prompt appear once the player is in range.
		Frames(15);
		Assert.True(guard.speakPrompt.activeSelf);
		Tap(Keyboard.current.eKey);
		Seconds(1);
		Assert.Equal("Hello.", botley.dialogueBubble.textBox.text);
		// The player's line goes to the player's own bubble, and the guard's bubble does not exist
		// yet.
		Assert.Null(guard.dialogueBubble);
		Tap(Keyboard.current.spaceKey);
		Seconds(1);
		Assert.Equal("Halt!", guard.dialogueBubble.textBox.text);
		Assert.True(face.GetBool("Smile"));
		Assert.False(botley.dialogueBubble.isActive);
		Assert.True(dialogueActive);
		Tap(Keyboard.current.spaceKey);
		// The last tap ends the dialogue and closes the guard's bubble.
		Assert.False(dialogueActive);
		Assert.False(guard.dialogueBubble.isActive);
	}

	[Fact]
	public void YarnParseNamesTheSchemesButtonsAndLinesSplitAtTheFirstColon() {
		World();
		Player();
		DialogueSpeaker guard = Speaker(Make("Guard"), "Guard");
		Make("Schemes").AddComponent<ControlSchemeReader>();
		Frames(1);
		const string buttons = "[Button/Boost], [Button/Aim], [Button/Possess]";
		// Button tokens are named for the last scheme used: a gamepad tap gives gamepad names, and
		// a Q tap afterwards gives keyboard and mouse names.
		Tap(Gamepad.current.buttonEast);
		Assert.Equal("the A button, the right stick, the right trigger", YarnParse(buttons));
		Tap(Keyboard.current.qKey);
		// The escaped \n, [nl] and [newline] all become line breaks.
		Assert.Equal("a\nb\nc\nd Space, the mouse, left click", YarnParse("a\\nb[nl]c[newline]d " + buttons));
		// Speaker names match regardless of case. The line is split at the first colon only, and
		// the trailing [nl] is dropped.
		SpeakerLine line = SpeakerLine.ParseSpeakerLine("gUARD: At: noon[nl]");
		Assert.Same(guard, line.speaker);
		Assert.Equal("At: noon", line.line);
		// Text with no colon gives an empty line, and an unknown name gives a null speaker.
		Assert.Equal("", SpeakerLine.ParseSpeakerLine("Guard").line);
		Assert.Null(SpeakerLine.ParseSpeakerLine("Nobody: hi").speaker);
	}

	[Fact]
	public void FindSpeakerResolvesSpeakerPlayerAndIds() {
		World();
		DialogueSpeaker hero = Speaker(Player(), "Hero");
		hero.canSpeakAsPlayer = true;
		DialogueSpeaker guard = Speaker(Make("Guard"), "Guard");
		DialogueSpeaker botley = Speaker(Make("Botley"), "Botley");
		// Both speakers are given id 5. The test expects lookup by 5 to find the guard and
		// Botley's id to be changed, so ids end up unique.
		guard.id = botley.id = 5;
		Runner("title: Cmd\n---\n<<wait>>\n===");
		runner.StartDialogue("Cmd", guard);
		Frames(2);
		// Speaker resolves to the one the dialogue was started with, and PLAYER matches regardless
		// of case.
		Assert.Same(guard, DialogueSpeaker.FindSpeaker("Speaker"));
		Assert.Same(hero, DialogueSpeaker.FindSpeaker("PLAYER"));
		hero.canSpeakAsPlayer = false;
		// With no speaker allowed to speak as the player, the test expects the lookup to fall back
		// to Botley.
		Assert.Same(botley, DialogueSpeaker.FindSpeaker("player"));
		Assert.Same(guard, DialogueSpeaker.FindSpeaker(5));
		Assert.NotEqual(5, botley.id);
	}

	[Fact]
	public void OnlyTheNearestSpeakerInRangePrompts() {
		World();
		Speaker(Player(), "Botley").canSpeakAsPlayer = true;
		DialogueSpeaker far = Speaker(Make("Far", null, 2), "Far");
		DialogueSpeaker near = Speaker(Make("Near", null, 1), "Near");
		far.speakPromptPrefab = near.speakPromptPrefab = Engine.MakePrefab(Make("Prompt"));
		Runner(Node);
		Frames(20);
		// Only the nearer speaker, at x 1, shows its prompt.
		Assert.True(near.speakPrompt.activeSelf);
		Assert.False(far.speakPrompt.activeSelf);
		near.transform.position = new Vector3(10, 0, 0);
		Frames(20);
		Assert.False(near.speakPrompt.activeSelf);
		Assert.True(far.canSpeakToPlayer);
		far.transform.position = new Vector3(2.4f, 0, 0);
		Frames(1);
		// The range ends somewhere between 2 and 2.4 units.
		Assert.False(far.canSpeakToPlayer);
	}

	[Fact]
	public void ConversationsAdvanceLoopAndSkipUnknownSpeakers() {
		World();
		Player();
		DialogueSpeaker guard = Speaker(Make("Guard"), "Guard", "A", "B", "C");
		// The nodes play as A, B, C and then loop back to index 1, so four talks say a, b, c, b.
		// A's line from the unknown speaker is skipped.
		guard.loopAtIndex = 1;
		Runner("title: A\n---\nNobody: x\nGuard: a\n===\ntitle: B\n---\nGuard: b\n===\ntitle: C\n---\nGuard: c\n===");
		string said = "";
		for (int i = 0; i < 4; i++) {
			guard.StartDialogue();
			Seconds(0.5f);
			said += guard.dialogueBubble.textBox.text;
			Tap(Keyboard.current.spaceKey);
			Frames(1);
		}
		Assert.Equal("abcb", said);
	}

	[Fact]
	public void BubbleTypesWithSoundsResizesToTheTextAndSkips() {
		World();
		Player();
		DialogueSpeaker guard = Speaker(Make("Guard"), "Guard", "T");
		string wide = string.Join(" ", System.Linq.Enumerable.Repeat("word", 10));
		Runner("title: T\n---\nGuard: Ab c\nGuard: " + wide + "\n===");
		guard.StartDialogue();
		Seconds(1);
		DialogueBubble bubble = guard.dialogueBubble;
		// The test expects two typing sounds for the short line, which is centred in a 140 by 93.2
		// bubble.
		Assert.Equal(2, bubble.GetComponent<AudioSource>().played.Count);
		Assert.Equal(new Vector2(140, 93.2f), bubble.bubbleAnimation.rectTransform.sizeDelta);
		Assert.Equal(TextAlignmentOptions.Center, bubble.textBox.alignment);
		Tap(Keyboard.current.spaceKey);
		Frames(10);
		// Ten frames into the wide line only part of it is typed, and the bubble has already grown
		// to 482 by 136.4.
		Assert.InRange(bubble.textBox.text.Length, 1, 20);
		Assert.Equal(new Vector2(482, 136.4f), bubble.bubbleAnimation.rectTransform.sizeDelta);
		Tap(Keyboard.current.spaceKey);
		// Space during typing shows the whole line, aligned top left. Only the next tap ends the
		// dialogue.
		Assert.Equal(wide, bubble.textBox.text);
		Assert.Equal(TextAlignmentOptions.TopLeft, bubble.textBox.alignment);
		Assert.True(dialogueActive);
		Tap(Keyboard.current.spaceKey);
		Assert.False(dialogueActive);
	}

	[Fact]
	public void ClosingTheBubbleMidLineEndsTheLine() {
		World();
		Player();
		DialogueSpeaker guard = Speaker(Make("Guard"), "Guard");
		Frames(1);
		guard.Speak("Hello there.");
		Seconds(0.2f);
		DialogueBubble bubble = guard.dialogueBubble;
		// Mid-line the bubble can be skipped. Stopping ends the line, so it is neither skippable
		// nor speaking.
		Assert.True(bubble.Skippable);
		guard.StopSpeaking();
		Frames(1);
		Assert.False(bubble.Skippable);
		Assert.False(bubble.IsSpeaking);
	}

	[Fact]
	public void ClosingTheBubbleWhileItGrowsTypesNothing() {
		World();
		Player();
		DialogueSpeaker guard = Speaker(Make("Guard"), "Guard");
		Frames(1);
		guard.Speak("Hello there.");
		Frames(2);
		guard.StopSpeaking();
		Seconds(1);
		// Stopping while the bubble is still growing means no text is ever typed.
		Assert.Equal("", guard.dialogueBubble.textBox.text);
		Assert.False(guard.dialogueBubble.IsSpeaking);
	}

	[Fact]
	public void BubbleDisabledMidLineSpeaksAgainWhenEnabled() {
		World();
		Player();
		DialogueSpeaker guard = Speaker(Make("Guard"), "Guard");
		Frames(1);
		guard.Speak(string.Join(" ", System.Linq.Enumerable.Repeat("word", 10)));
		Frames(3);
		DialogueBubble bubble = guard.dialogueBubble;
		bubble.gameObject.SetActive(false);
		Frames(1);
		bubble.gameObject.SetActive(true);
		// After being re-enabled the bubble types the new text through to the end and shows its
		// arrow.
		bubble.SendText("Hi", false);
		Seconds(1);
		Assert.Equal("Hi", bubble.textBox.text);
		Assert.True(bubble.arrowAnimation.rectTransform.gameObject.activeSelf);
		Assert.False(bubble.IsSpeaking);
	}

	[Fact]
	public void RoomResetEndsDialogueAndFreesButtons() {
		World();
		Player();
		DialogueSpeaker guard = Speaker(Make("Guard"), "Guard", "Talk");
		Button button = Make("Menu").AddComponent<DisableButtonDuringDialogue>().GetComponent<Button>();
		Runner(Node);
		guard.StartDialogue();
		Seconds(1);
		// Menu buttons are not interactable while dialogue runs. A room reset ends the dialogue,
		// stops the runner, frees the button and closes the bubble.
		Assert.False(button.interactable);
		RoomProperties.Instance.RoomReset(room);
		Frames(1);
		Assert.False(dialogueActive);
		Assert.False(runner.isDialogueRunning);
		Assert.True(button.interactable);
		Assert.False(guard.dialogueBubble.isActive);
	}
}
