/*
 * Acts as Yarn's dialogue UI: each Yarn line is split into a speaker name and text, the speaker's
 * bubble types it, and the runner waits for the Continue input before moving on. Static fields
 * expose the current speaker, the runner and whether dialogue is running. A room reset or the end
 * of dialogue stops the speaker and ends the cutscene, and commands and option blocks are ignored.
 */
using System.Collections;
using System.Collections.Generic;
using UnityEngine;
using FenriVex;
using Yarn;
using Yarn.Unity;

[ RequireComponent ( typeof ( Yarn.Unity.DialogueRunner ) ) ]
public class DialogueManager: DialogueUIBehaviour {
    #region AdditionalCommands
    public static DialogueSpeaker activeSpeaker;
    public static DialogueRunner dialogueRunner;
    public static bool dialogueActive { get; private set; } = false;

    /// <summary>
    /// Turns literal backslash-n and the newline tags into line breaks, and button tags into
    /// controller or keyboard wording based on the scheme at parse time.
    /// </summary>
    public static string YarnParse ( string text ) {
        return text.Replace ( "\\n", "\n" )
                    .Replace ( "[nl]", "\n" )
                    .Replace ( "[newline]", "\n" )
                    .Replace ( "[Button/Boost]", ( ControlSchemeReader.isController ) ? "the A button" : "Space" )
                    .Replace ( "[Button/Aim]", ( ControlSchemeReader.isController ) ? "the right stick" : "the mouse" )
                    .Replace ( "[Button/Possess]", ( ControlSchemeReader.isController ) ? "the right trigger" : "left click" );
    }
    #endregion

    Controls controls;
    /// <summary>
    /// Set while paused; the first ProceedPressed call after the pause returns false, so a Continue
    /// triggered in that frame is ignored.
    /// </summary>
    bool pauseBuffer = false;

    void Awake () {
        dialogueRunner = GetComponent < DialogueRunner > ();
        controls = new Controls ();
    }

    void OnEnable () {
        controls.Enable ();
        SingletonBehaviour<RoomProperties>.Instance.ResetRoom += OnRoomReset;
    }

    void OnDisable () {
        controls.Disable ();
        SingletonBehaviour<RoomProperties>.Instance.ResetRoom -= OnRoomReset;
    }

    void OnRoomReset ( RoomManager room ) {
        if ( dialogueActive ) {
            CompleteDialogue ();
            StopAllCoroutines ();
            dialogueRunner.Stop ();
        }
    }

    bool ProceedPressed () {
        if ( PauseMenu.isPaused ) {
            pauseBuffer = true;
            return false;
        }
        if ( pauseBuffer ) {
            pauseBuffer = false;
            return false;
        }
        return controls.Menu.Continue.triggered;
    }

    // Called when the Dialogue System encounters a command.
    public override IEnumerator RunCommand ( Yarn.Command command ) {
        yield break;
    }

    // Called when the Dialogue System encounters a line of text.
    public override IEnumerator RunLine ( Line line ) {
        dialogueActive = true;
        SpeakerLine speakerLine = SpeakerLine.ParseSpeakerLine ( line.text );
        // A line whose speaker is not found ends at once without waiting for input.
        if ( !speakerLine.speaker ) yield break;
        // A different earlier speaker is silenced so only one bubble is talking.
        if ( activeSpeaker && activeSpeaker != speakerLine.speaker )
            activeSpeaker.StopSpeaking ( false );
        activeSpeaker = speakerLine.speaker;
        speakerLine.speaker.Speak ( speakerLine.line );
        DialogueBubble speakerBubble = speakerLine.speaker.dialogueBubble;
        // While the bubble is typing, Continue skips the typing; the next frame it counts as not
        // skippable, so the same press cannot also advance the line.
        while ( speakerBubble.IsSpeaking ) {
            if ( speakerBubble.Skippable && ProceedPressed () )
                speakerBubble.SkipTextAnimation ();
            else
                yield return null;
        }
        // After typing, the line is held until Continue is pressed.
        while ( !ProceedPressed () )
            yield return null;
        yield return new WaitForEndOfFrame ();
    }

    public override IEnumerator DialogueComplete () {
        CompleteDialogue ();
        return base.DialogueComplete ();
    }

    public void CompleteDialogue () {
        if ( activeSpeaker )
            activeSpeaker.StopSpeaking ( false );
        activeSpeaker = null;
        CutsceneManager.Instance.EndCutscene ();
        dialogueActive = false;
    }

    // Called when the dialogue system has encountered an options block
    public override IEnumerator RunOptions ( Options optionsCollection, OptionChooser optionChooser ) {
        yield break;
    }

    #region DataTypes
    public struct SpeakerLine {
        public DialogueSpeaker speaker;
        public string line;

        public SpeakerLine ( DialogueSpeaker _speaker, string _line ) {
            speaker = _speaker;
            line = _line;
        }

        public static SpeakerLine ParseSpeakerLine ( string text ) {
            char [ ] delimiter = new char [ ] { ':' };
            // Splits only at the first colon, so "Guide: a: b" gives speaker "Guide" and text "a:
            // b"; with no colon the whole text is the name and the line is empty.
            string [ ] split = text.Split ( delimiter, 2 );
            string line = string.Empty;
            for ( int i = 1; i < split.Length; i ++ ) line += split [ i ];
            line = YarnParse ( line );    
            return new SpeakerLine ( DialogueSpeaker.FindSpeaker ( split [ 0 ] ), line.Trim () );
        }
    }
    #endregion
}
