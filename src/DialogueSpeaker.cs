using UMath = Mono.Util.UMath;
using UnityEngine;
using System.Collections.Generic;
using System.Collections;
using UnityEngine.InputSystem;

/// <summary>
/// Allow an object to be a speaker in Yarn dialogues.
/// Place onto a game object that represents a speaker.
/// Make sure you have a Yarn dialogue asset that has this speaker's name as a node.
/// </summary>
public class DialogueSpeaker : MonoBehaviour
{
	/// <summary>
	/// The name that will link this object to a dialogue line
	/// </summary>
	public string speakerName;
	/// <summary>
	/// ID used to optimize line searchs
	/// </summary>
	public int id;
	/// <summary>
	/// how many times this existed, used to assign unique ids
	/// </summary>
	public static int existingIds = 0;
	/// <summary>
	/// Nodes play in order, one per conversation. After the last one the index wraps to
	/// loopAtIndex. A loopAtIndex at or past the end stops further conversations.
	/// </summary>
	public string[] conversationNodes;
	private int conversationIndex;
	public int loopAtIndex;

	public bool canSpeakAsPlayer;
	public DialogueBubble dialogueBubblePrefab;

	public GameObject speakPromptPrefab;
	public Vector2 speakPromptOffset;

	/// <summary>
	/// Offset from transform to determine where the dialogue bubble should start
	/// </summary>
	public Vector2 bubbleOffset = Vector2.zero;
	/// <summary>
	/// When the balloon is too long, indent it further from the speaker, relative to how long the balloon is
	/// </summary>
	public float bubbleXSpacing = 0.3f;
	/// <summary>
	/// The dialogue bubble that will be shown when speaking
	/// </summary>
	public DialogueBubble dialogueBubble { get; private set; }
	public GameObject speakPrompt { get; private set; }
	[Range(0,5)]
	public float speakingRadius = 2.3f;
	/// <summary>
	/// Is the speaker able to start dialogue right now?
	/// (can they talk to player and is player close)
	/// </summary>
	public bool canSpeakToPlayer { get; private set; }
	public float distanceToPlayer { get; private set; }
	public float promptTransitionTime = 0.2f;

	private Controls controls;
	/// <summary>
	/// Holds only enabled speakers. Every FindSpeaker overload searches this list.
	/// </summary>
	public static List<DialogueSpeaker> activeSpeakers = new List<DialogueSpeaker>();

	/// <summary>
	/// Keeps track of which speaker is closest to player. If another speaker is closer then player can't speak to this one
	/// </summary>
	public static DialogueSpeaker closestSpeakerToPlayer = null;

	public Cutscene cutscene;

	public Animator speakingAnimator;

	/// <summary>
	/// Each tag is stripped from the text and sets its animator bool. Several tags can combine in
	/// one line. The bools stay set until ClearAnimations.
	/// </summary>
	string ParseAction(string text)
	{
		if (text.Contains("[smile]"))
		{
			text = text.Replace("[smile]", "");
			Extensible.CheckSetBool(speakingAnimator, "Smile", true);
		}
		if (text.Contains("[wince]"))
		{
			text = text.Replace("[wince]", "");
			Extensible.CheckSetBool(speakingAnimator, "Wince", true);
		}
		if (text.Contains("[frown]"))
		{
			text = text.Replace("[frown]", "");
			Extensible.CheckSetBool(speakingAnimator, "Frown", true);
		}
		if (text.Contains("[squint]"))
		{
			text = text.Replace("[squint]", "");
			Extensible.CheckSetBool(speakingAnimator, "Squint", true);
		}
		return text;
	}
	void ClearAnimations()
	{
		if (speakingAnimator)
		{
			Extensible.CheckSetBool(speakingAnimator, "Smile", false);
			Extensible.CheckSetBool(speakingAnimator, "Wince", false);
			Extensible.CheckSetBool(speakingAnimator, "Frown", false);
			Extensible.CheckSetBool(speakingAnimator, "Squint", false);
		}
	}

	private void Awake()
	{
		if (speakerName == string.Empty) speakerName = gameObject.name;

		// Awake runs before OnEnable adds this speaker to activeSpeakers, so any match found here
		// is another speaker.
		DialogueSpeaker speakerWithSameId = FindSpeaker(id);
		if (id == 0 || (speakerWithSameId && speakerWithSameId != this)) id = GetUniqueID();

		controls = new Controls();

		if (!speakingAnimator) speakingAnimator = GetComponent<Animator>();
	}
	private int GetUniqueID()
	{
		// Random.Range excludes the max, so ids fall in 1..99998. Once the counter reaches the
		// cap, 0 is returned.
		int maxExistingIds = 99999;
		if (existingIds >= maxExistingIds) return 0;

		int randID;
		do
		{
			randID = Random.Range(1, maxExistingIds);
		}
		while (FindSpeaker(randID));

		existingIds++;
		return randID;
	}
	private void OnEnable()
	{
		activeSpeakers.Add(this);

		controls.Enable();
		controls.Gameplay.Speak.performed += AttemptConversation;
	}
	private void OnDisable()
	{
		activeSpeakers.Remove(this);

		controls.Gameplay.Speak.performed -= AttemptConversation;
		controls.Disable();
	}

	private void Update()
	{
		PromptUpdate();
	}

	/// <summary>
	/// Holds last frame's result, so a prompt animation starts only when canSpeakToPlayer changes.
	/// </summary>
	bool promptBuffer;
	IEnumerator promptAnimation;
	void PromptUpdate()
	{
		canSpeakToPlayer = SpeakCheck();
		if (promptBuffer != canSpeakToPlayer)
		{
			// Stopping the running animation keeps show and hide from running at the same time.
			if (promptAnimation != null) StopCoroutine(promptAnimation);
			if (canSpeakToPlayer)
				promptAnimation = ShowPrompt();
			else
				promptAnimation = HidePrompt();
			StartCoroutine(promptAnimation);
		}
		promptBuffer = canSpeakToPlayer;
	}

	bool SpeakCheck()
	{
		// -1 means this speaker measured no distance this frame. Other speakers skip it when
		// comparing.
		distanceToPlayer = -1;
		if (!DialogueManager.dialogueRunner) return false;
		if (DialogueManager.dialogueRunner.isDialogueRunning) return false;
		if (speakingRadius == 0) return false;
		// A possessed speaker never prompts itself.
		if (canSpeakAsPlayer && PossessTracker.currentTarget == transform) return false;

		distanceToPlayer = Vector2.Distance(transform.position, PossessTracker.currentTarget.position);
		if (distanceToPlayer <= speakingRadius)
		{
			// Compares against the last speaker that claimed closest, using its latest stored
			// distance. That value may be from the previous frame.
			if (closestSpeakerToPlayer
				&& closestSpeakerToPlayer != this
				&& closestSpeakerToPlayer.distanceToPlayer != -1
				&& closestSpeakerToPlayer.distanceToPlayer < distanceToPlayer)
				return false; // If there is another speaker closer to player, cancel

			DialogueSpeaker playerAsSpeaker = PossessTracker.currentTarget.GetComponent<DialogueSpeaker>();
			// A prompt appears only while the possessed target is a speaker allowed to speak as
			// player.
			if (playerAsSpeaker && playerAsSpeaker.canSpeakAsPlayer)
			{
				closestSpeakerToPlayer = this;
				return true;
			}
		}

		return false;
	}
	bool CreatePromptButton()
	{
		if (!speakPromptPrefab) return false;

		speakPrompt = Instantiate(speakPromptPrefab, transform);
		speakPrompt.transform.localPosition = speakPromptOffset;
		return true;
	}
	IEnumerator ShowPrompt()
	{
		if (!speakPrompt && !CreatePromptButton()) yield break;

		speakPrompt.transform.localPosition = speakPromptOffset;
		speakPrompt.transform.localScale = Vector2.zero;
		speakPrompt.SetActive(true);
		// Uses unscaled time so the prompt still animates when timeScale is 0. Example: 0.2 s at
		// 60 fps is about 12 steps.
		for (float t = 0; t <= 1; t += Time.unscaledDeltaTime / promptTransitionTime)
		{
			speakPrompt.transform.localScale = new Vector2(
				UMath.SmoothStart(t, 2, 0, 1),
				UMath.SmoothStart(t, 2, 0, 1));
			yield return null;
		}
		// The last loop step can end with t just under 1, so snap to full size.
		speakPrompt.transform.localScale = new Vector2(1, 1);

		promptAnimation = null;
	}
	IEnumerator HidePrompt()
	{
		if (!speakPrompt) yield break;

		for (float t = 0; t <= 1; t += Time.unscaledDeltaTime / promptTransitionTime)
		{
			// 1 - t runs the curve backwards, shrinking from full size to zero.
			speakPrompt.transform.localScale = new Vector2(
				UMath.SmoothStop(1.0f - t, 2, 0, 1),
				UMath.SmoothStop(1.0f - t, 2, 0, 1));
			yield return null;
		}
		speakPrompt.SetActive(false);

		promptAnimation = null;
	}

	void AttemptConversation(InputAction.CallbackContext obj)
	{
		AttemptConversation();
	}
	void AttemptConversation()
	{
		if (canSpeakToPlayer)
		{
			StartDialogue();
		}
	}

	/// <summary>
	/// Start dialogue from current node
	/// </summary>
	public void StartDialogue()
	{
		// An empty node list or an out-of-range index starts nothing.
		if (conversationIndex >= conversationNodes.Length) return;

		StartDialogue(conversationNodes[conversationIndex]);
		// The index advances when dialogue starts, not when it ends.
		conversationIndex++;
		if (conversationIndex >= conversationNodes.Length)
			conversationIndex = loopAtIndex;
	}
	/// <summary>
	/// Start dialogue from specified node
	/// </summary>
	public void StartDialogue(string nodeName)
	{
		StartCoroutine(StartDialogueCoroutine(nodeName));
	}
	public IEnumerator StartDialogueCoroutine(string nodeName)
	{
		// The cutscene plays first, and dialogue begins only after the manager stops playing.
		if (cutscene.hasScenes)
		{
			CutsceneManager.Instance.Play(cutscene, transform, 0);
			while (CutsceneManager.Instance.isPlaying) yield return null;
		}

		DialogueManager.dialogueRunner.StartDialogue(nodeName, this);
	}

	/// <summary>
	/// Start dialogue bubble, or send a new line to the current bubble.
	/// </summary>
	public void Speak(string line)
	{
		if (!dialogueBubble)
		{
			if (!dialogueBubblePrefab) return;
			// The bubble is created on the first line and reused for later lines.
			dialogueBubble = Instantiate(dialogueBubblePrefab).GetComponent<DialogueBubble>();
			dialogueBubble.speakerTracking = this;
		}
		
		// Resets the previous line's expression before this line's tags apply.
		ClearAnimations();

		speakingAnimator?.CheckSetBool("isSpeaking", true);

		dialogueBubble.SendText(ParseAction(line));
	}
	public void StopSpeaking(bool destroy = false)
	{
		ClearAnimations();
		Extensible.CheckSetBool(speakingAnimator, "isSpeaking", false);
		
		if (destroy)
			Destroy(dialogueBubble.gameObject);
		else
			dialogueBubble.SetActive(false);
	}

	/// <summary>
	/// returns first speaker with the speaker name. returns null if not found
	/// </summary>
	public static DialogueSpeaker FindSpeaker(string _speakerName)
	{
		// "speaker" maps to the runner's primary speaker. "player" maps to the possessed target if
		// it may speak as player, otherwise to a fixed speaker name.
		switch (_speakerName.ToLower())
		{
			case "speaker":
				return DialogueManager.dialogueRunner.primarySpeaker;
			case "player":
				DialogueSpeaker playerSpeaker = PossessTracker.currentTarget.GetComponent<DialogueSpeaker>();
				if (playerSpeaker && playerSpeaker.canSpeakAsPlayer)
					return playerSpeaker;
				else
					_speakerName = "Botley";
				break;
		}

		foreach (DialogueSpeaker speaker in activeSpeakers)
		{
			// The match is case-insensitive. The first hit in enable order wins.
			if (speaker.speakerName.ToLower() == _speakerName.ToLower()) return speaker;
		}
		return null;
	}
	/// <summary>
	/// returns speaker with the specified id. returns null if not found. faster than speaker name
	/// </summary>
	public static DialogueSpeaker FindSpeaker(int _id)
	{
		foreach (DialogueSpeaker speaker in activeSpeakers)
		{
			if (speaker.id == _id) return speaker;
		}
		return null;
	}
	/// <summary>
	/// returns speaker with the specified transform. returns null if not found
	/// </summary>
	public static DialogueSpeaker FindSpeaker(Transform _transform)
	{
		foreach (DialogueSpeaker speaker in activeSpeakers)
		{
			if (speaker.transform == _transform) return speaker;
		}
		return null;
	}
	/// <summary>
	/// returns speaker with the specified gameObject. returns null if not found
	/// </summary>
	public static DialogueSpeaker FindSpeaker(GameObject _gameObject)
	{
		foreach (DialogueSpeaker speaker in activeSpeakers)
		{
			if (speaker.gameObject == _gameObject) return speaker;
		}
		return null;
	}
}
