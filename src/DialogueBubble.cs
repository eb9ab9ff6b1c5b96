/*
 * Shows a speech bubble that grows to fit a line of text, types the text out with per-character
 * sounds, then blinks a continue marker while following a speaker in the scene. SendText starts a
 * chain of coroutines: it measures the text, resizes the bubble, picks the alignment, types the
 * text and starts the continue blink when typing ends or is skipped. The IEnumerator fields
 * sendTextCoroutine and textAnimation, and each RectAnimation's currentAnimation, also serve as
 * running flags, so every path that stops a coroutine also nulls its field. LateUpdate then
 * reapplies colors, arrow visibility, arrow flip and pivot every frame, and in play mode the
 * tracked position too.
 */
using System.Collections;
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.UI;
using TMPro;
using FenriVex;
using Color = UnityEngine.Color;
using Vector2 = UnityEngine.Vector2;
using Vector3 = UnityEngine.Vector3;

/// <summary>
/// ExecuteAlways makes LateUpdate run in edit mode as well, so colors, pivot and arrow flip show in
/// the editor, while following the speaker is limited to play mode.
/// </summary>
[ ExecuteAlways, RequireComponent ( typeof ( RectTransform ), typeof ( AudioSource ) ) ]
public class DialogueBubble: ActionableBehaviour {
    #region Variables
    private bool active = false;
    public override bool isActive { get => active; }
    public bool isResizing { get; private set; } = false;
    
    [ HideInInspector ] public int textLineIndex = -1;
    public string[] textLines;
    
    public Image continueButton;
    public float continueButton_onTime = 0.2f;
    public float continueButton_offTime = 0.2f;
    IEnumerator ContinueBlink;

    public DialogueSpeaker speakerTracking;
    public Transform tracking;
    public Vector2 trackingOffset = new Vector2(-0.6f, 1.55f);
    public Margins textMargins = new Margins(25, 25, 25, 25);
    public float textScrollSpeed = 40f;
    public float minTextboxWidth = 90f;
    public float maxTextboxWidth = 500f;
    
    [ System.Serializable ]
    public class RectAnimation {
        public RectTransform rectTransform;
        public float time;
        public AnimationCurve x;
        public AnimationCurve y;
        /// <summary>
        /// Non-null only while a resize coroutine is driving this rect; Resize, ArrowAnimation and
        /// the end of ResizeCoroutine read it to tell whether an animation is running.
        /// </summary>
        [ HideInInspector ] public IEnumerator currentAnimation;
    }
    public RectAnimation bubbleAnimation;
    public RectAnimation arrowAnimation;
    private Image bubble;
    private Image arrow;
    public bool flippedArrow = false;
    /// <summary>
    /// Collapsed size that the bubble and arrow start from and shrink back to when hidden.
    /// </summary>
    private Vector2 minSize = new Vector2 ( 20, 1 );
            
    public enum BubblePivot { left, center, right };
    public BubblePivot bubblePivot = BubblePivot.right;
    
    public ColorReference bubbleColor = new ColorReference ( Color.white );
    public ColorReference textColor = new ColorReference ( Color.black );

    private RectTransform rectTransform;
    public TMP_Text textBox;
    public System.Action BubbleOpened;
    public System.Action BubbleClosed;
    
    public bool allowSkip = true;
    string animatingText = null;

    AudioSource audioSource;
    [ Range ( 0, 2 ) ] public float pitchVariance = 0;
    public int charactersPerSound = 2;
	float defaultPitch;
	
	/// <summary>
	/// Captured in Awake; each frame FollowTrackedObject restores the arrow's y and z scale from it
	/// before any stretching, so a stretch never accumulates.
	/// </summary>
	public Vector3 arrowSizeDefault;

    IEnumerator sendTextCoroutine;
    IEnumerator textAnimation;
    #endregion

    #region accessors
    /// <summary>
    /// True only while characters are still being typed, which SkipTextAnimation relies on because
    /// it stops textAnimation directly.
    /// </summary>
    public bool Skippable { get => allowSkip && textAnimation != null; }
    /// <summary>
    /// Stays true from SendText through the resize and the typing, until the typing coroutine
    /// finishes.
    /// </summary>
    public bool IsSpeaking { get => sendTextCoroutine != null; }
    #endregion
    #region methods

    /// <summary>
    /// Resets everything at once with no shrink animation; since all coroutines are stopped first,
    /// no BubbleClosed event fires on this path.
    /// </summary>
    void Deactivate ()
    {
        active = false;
        StopAllCoroutines ();
        bubbleAnimation.currentAnimation = arrowAnimation.currentAnimation = sendTextCoroutine = null;
        bubbleAnimation.rectTransform.sizeDelta = minSize;
        bubbleAnimation.rectTransform.gameObject.SetActive ( false );
        arrowAnimation.rectTransform.sizeDelta = minSize;
        arrowAnimation.rectTransform.gameObject.SetActive ( false );
        ClearText ();
        isResizing = false;
        textLineIndex = -1;
        animatingText = null;
    }

    public void Toggle () => SetActive ( !active );
    

    /// <summary>
    /// Opening only shows the bubble object, and BubbleOpened fires later when a resize finishes;
    /// closing clears text and speech and shrinks the bubble with deactivate set, so BubbleClosed
    /// fires once the shrink ends.
    /// </summary>
    public void SetActive ( bool enabled = true ) {
        if ( enabled == active ) return;
        active = enabled;
        if ( enabled )
            bubbleAnimation.rectTransform.gameObject.SetActive ( true );
        else {
            animatingText = null;
            textLineIndex = -1;
            ClearText ();
            if ( sendTextCoroutine != null )
                StopCoroutine ( sendTextCoroutine );
            sendTextCoroutine = null;
            Resize ( minSize, bubbleAnimation, true, true );
        }
    }

    void Awake () {
        if ( !textBox ) textBox = GetComponentInChildren < TMP_Text > ();
        bubble = bubbleAnimation.rectTransform.GetComponent < Image > ();
        arrow = arrowAnimation.rectTransform.GetComponent < Image > ();
        if ( continueButton ) {
            ContinueBlink = Blink ( continueButton.gameObject, continueButton_onTime, continueButton_offTime );
            HideButton ();
        }
        textLineIndex = -1;
        // The reset runs only in play mode, so the bubble keeps its edited layout in the editor.
        if ( Application.isPlaying ) 
            Deactivate ();
        audioSource = GetComponent < AudioSource > ();
		defaultPitch = audioSource.pitch;
		arrowSizeDefault = arrowAnimation.rectTransform.localScale;
    }
    
    void OnEnable () { 
	}
	
	void OnDisable () => Deactivate ();

    void Update () {
    }
    
    void LateUpdate () {
        SetColor ();
        ArrowAnimation ();
        FlipArrow ();
        PivotBubble ();
        if ( Application.isPlaying ) FollowTrackedObject ();
    }

    /// <summary>
    /// Runs after every finished bubble resize, so BubbleOpened fires each time a new line has
    /// sized the bubble, not just on first opening.
    /// </summary>
    void BubbleEvent () {
        if ( active ) BubbleOpened?.Invoke ();
        else BubbleClosed?.Invoke ();
    }

    void FollowTrackedObject () {
        if ( speakerTracking ) tracking = speakerTracking.transform;
        if ( !tracking ) return;
        // Unflipped bubbles shift a further 0.5 left; with the default offset (-0.6, 1.55) that
        // gives (-1.1, 1.55).
        Vector2 offset = ( flippedArrow ) ? trackingOffset : trackingOffset.SetX ( trackingOffset.x - 0.5f );
        arrowAnimation.rectTransform.localScale = new Vector3 ( arrowAnimation.rectTransform.localScale.x, arrowSizeDefault.y, arrowSizeDefault.z );
        if ( speakerTracking ) {
            // A negative speaker y offset lowers nothing: the arrow is stretched instead, e.g. y =
            // -0.5 gives an arrow y scale of 1.5, and only the x offset is applied.
            if ( speakerTracking.bubbleOffset.y < 0 ) {
                arrowAnimation.rectTransform.localScale = arrowAnimation.rectTransform.localScale.SetY ( 1 + Mathf.Abs ( speakerTracking.bubbleOffset.y ) );
                offset += new Vector2 ( speakerTracking.bubbleOffset.x, 0);
            }
            else offset += new Vector2 ( speakerTracking.bubbleOffset.x, speakerTracking.bubbleOffset.y );
            // The spacing pushes the bubble away on the side the arrow faces: added when flipped,
            // subtracted otherwise.
            offset += new Vector2 ( ( flippedArrow ) ? speakerTracking.bubbleXSpacing : -speakerTracking.bubbleXSpacing, 0 );
        }
        Vector2 position = tracking.position2D () + offset;
        transform.GoTo ( position, true );
    }

    void SetColor () {
        arrow.color = bubble.color = bubbleColor;
        textBox.color = textColor;
        if ( continueButton ) {
            continueButton.color = textColor;
        }
    }

    void FlipArrow () {
        float direction = ( flippedArrow ) ? -1 : 1;
        // Keeps the arrow's x scale magnitude and only sets its sign, so it combines with the y
        // stretch from FollowTrackedObject.
        arrowAnimation.rectTransform.localScale = new Vector3 ( Mathf.Abs ( arrowAnimation.rectTransform.localScale.x ) * direction, arrowAnimation.rectTransform.localScale.y, arrowAnimation.rectTransform.localScale.z );
    }
    
    public void SendText ( string text ) => SendText ( text, true );

    public void SendText ( string text, bool interrupt ) {
        if ( !active ) SetActive ();
        if ( sendTextCoroutine != null ) {
            // With interrupt false, a line already in progress wins and the new text is dropped.
            if ( !interrupt )
                return;
            // Stops every coroutine, including the continue blink and any arrow resize, so their
            // running-flag fields are nulled here to let later Resize and ArrowAnimation calls
            // start fresh.
            StopAllCoroutines ();
            bubbleAnimation.currentAnimation = null;
            arrowAnimation.currentAnimation = null;
            textAnimation = null;
            animatingText = null;
            isResizing = false;
        }
        sendTextCoroutine = SendTextCoroutine ( text.Trim () );
        StartCoroutine ( sendTextCoroutine );
    }

    IEnumerator SendTextCoroutine ( string text ) {
        ClearText ();
        Vector2 textBoxSize = GetTextboxSize ( text );
        Resize ( textBoxSize );
        while ( isResizing ) yield return null;
        // GetTextboxSize clamps width to at least minTextboxWidth, so short text lands exactly on
        // that width plus margins and is centered; wider text is top-left aligned.
        if ( textBoxSize.x - textMargins.size.x <= minTextboxWidth ) 
            textBox.alignment = TextAlignmentOptions.Center;
        else textBox.alignment = TextAlignmentOptions.TopLeft;
        AnimateText ( text );
        while ( textAnimation != null )
            yield return null;
        sendTextCoroutine = null;
    }

    /// <summary>
    /// Writes the full line at once; SendTextCoroutine sees textAnimation null on its next frame
    /// and ends, clearing IsSpeaking.
    /// </summary>
    public void SkipTextAnimation () {
        StopCoroutine ( textAnimation );
        textAnimation = null;
        textBox.SetText ( animatingText );
        animatingText = null;
        ShowButton ();
    }

    /// <summary>
    /// With hide false only the text is emptied, leaving any running text animation, alpha and
    /// continue button as they are.
    /// </summary>
    void ClearText ( bool hide = true ) {
        textBox.SetText ( string.Empty );
        if ( hide ) {
            if ( textAnimation != null )
                StopCoroutine ( textAnimation );
            textAnimation = null;
            textBox.canvasRenderer.SetAlpha ( 0 );
            HideButton ();
        }
    }

    Vector2 GetTextboxSize ( string text ) {
        // Measures the text at maxTextboxWidth; a width within the limit is used directly, clamped
        // up to minTextboxWidth, plus margins.
        Vector2 textSize = textBox.GetPreferredValues ( text, maxTextboxWidth, Mathf.Infinity );
        if ( textSize.x <= maxTextboxWidth ) {
            if ( textSize.x < minTextboxWidth )
                textSize.x = minTextboxWidth;
            return textSize + textMargins.size;
        }
        else {
            // For wrapping text, temporarily sizes the bubble to max width plus margins with the
            // text invisible, rebuilds the mesh and reads its bounds, so the width is that of the
            // wrapped lines; the previous text, size and alpha are then restored.
            string currentText = textBox.GetParsedText ();
            float alpha = textBox.canvasRenderer.GetAlpha ();
            float rectSizeX = bubbleAnimation.rectTransform.sizeDelta.x, rectSizeY = bubbleAnimation.rectTransform.sizeDelta.y;
            ClearText ( false );
            textBox.canvasRenderer.SetAlpha ( 0 );
            textBox.SetText ( text );
            bubbleAnimation.rectTransform.sizeDelta = new Vector2 ( maxTextboxWidth + textMargins.size.x, textSize.y + textMargins.size.y );
            textBox.ForceMeshUpdate ();
            Bounds bounds = textBox.bounds;
            textBox.SetText ( currentText );
            bubbleAnimation.rectTransform.sizeDelta = new Vector2 ( rectSizeX, rectSizeY );
            textBox.canvasRenderer.SetAlpha ( alpha );
            textBox.ForceMeshUpdate ();
            return new Vector2 ( bounds.size.x + textMargins.size.x, textSize.y + textMargins.size.y );
        }
    }

    void AnimateText ( string text ) => AnimateText ( text, textScrollSpeed, true );

    void AnimateText ( string text, float speed, bool interrupt ) {
        if ( textAnimation != null ) {
            if ( !interrupt )
                return;
            StopCoroutine ( textAnimation );
            animatingText = null;
        }
        textAnimation = AnimateTextCoroutine ( text, speed );
        StartCoroutine ( textAnimation );
    }

    IEnumerator AnimateTextCoroutine ( string text, float speed ) {
        animatingText = text;
        ClearText ( false );
        textBox.canvasRenderer.SetAlpha ( 1 );
        // Starting the counter at charactersPerSound makes the first character land on a sound
        // slot.
        int charactersPerSoundCheck = charactersPerSound;
        string textBuffer = string.Empty;
        for ( int i = 0; i < text.Length; i ++ ) {
            while ( PauseMenu.isPaused ) yield return null;
            textBuffer += text [ i ];
            textBox.SetText ( textBuffer );
            // Checking charactersPerSound > 0 first avoids a modulo by zero and turns sounds off.
            if ( charactersPerSound > 0 && charactersPerSoundCheck % charactersPerSound == 0 ) 
                CharToSound ( text [ i ] );
            // Whitespace on a sound slot does not advance the counter, so the slot passes to the
            // next visible character: with 2 and "ab c", 'a' sounds, 'b' is silent, the space
            // holds slot 4 and 'c' sounds.
            if ( !char.IsWhiteSpace ( text [ i ] ) || charactersPerSound <= 0 || charactersPerSoundCheck % charactersPerSound != 0 ) 
                charactersPerSoundCheck ++;
            float speedMod = 1;
            if ( text [ i ] == '.' || text [ i ] == '!' || text [ i ] == '?' ) speedMod = 4;
            else if ( char.IsWhiteSpace ( text [ i ] ) ) speedMod = 0.5f;
            // At speed 40 a character waits 0.025 s, a space 0.0125 s and '.', '!' or '?' 0.1 s.
            yield return new WaitForSecondsRealtime ( 1 * speedMod / speed );
        }
        textAnimation = null;
        animatingText = null;
        ShowButton ();
    }

    bool CharToSound ( char c ) {
        if ( !audioSource.clip || char.IsWhiteSpace ( c ) ) return false;
        char increment = char.ToUpper ( c );
        if ( pitchVariance != 0 && increment >= 'A' && increment <= 'Z' ) {
            // Letters map to -0.5 for A through 0.5 for Z, scaled by pitchVariance + 1: with
            // variance 0.5, Z plays at default + 0.75 and A at default - 0.75.
            float conversion = increment - 65f;
            float letters = 25f;
            float modifier = conversion / letters - 0.5f;
            audioSource.pitch = defaultPitch + ( pitchVariance + 1f ) * modifier;
        }
        else audioSource.pitch = defaultPitch;
        audioSource.Play ();
        return true;
    }
    
    /// <summary>
    /// Horizontal pivot fraction of the bubble, so left and right keep the bubble offset toward the
    /// arrow rather than at an edge.
    /// </summary>
    float convertBubblePivot ( BubblePivot pivot ) {
        switch ( pivot ) {
            case BubblePivot.left:
                return 0.35f;
            case BubblePivot.center:
                return 0.5f;
            case BubblePivot.right:
                return 0.65f;
            default:
                return 0.5f;
        }
    }

    void PivotBubble () => PivotBubble ( bubblePivot );

    void PivotBubble ( BubblePivot pivot ) => PivotBubble ( convertBubblePivot ( pivot ) );
    
    void PivotBubble ( float pivot ) => bubbleAnimation.rectTransform.pivot = new Vector2 ( Mathf.Clamp01 ( pivot ), bubbleAnimation.rectTransform.pivot.y );

    /// <summary>
    /// Skips while an arrow resize runs, so each show or hide animation finishes before the width
    /// is checked again.
    /// </summary>
    void ArrowAnimation () {
        if ( arrowAnimation.currentAnimation != null )
            return;
        float minSizeShow = 130;
        Vector2 arrowSizeShow = new Vector2(50, 50);
        if ( arrowAnimation.rectTransform.gameObject.activeSelf ) {
            if ( bubbleAnimation.rectTransform.sizeDelta.x < minSizeShow ) {
                // A grown arrow shrinks over 0.05 s without interrupting and is deactivated at the
                // end; once its height is 2 or less it is simply hidden.
                if ( arrowAnimation.rectTransform.sizeDelta.y > 2 )
                    Resize ( minSize, arrowAnimation, false, true, .05f );
                else arrowAnimation.rectTransform.gameObject.SetActive ( false );
            }
        }
        else if (bubbleAnimation.rectTransform.sizeDelta.x >= minSizeShow) {
            // The arrow appears only once the bubble is at least 130 wide, growing from minSize to
            // 50×50 over the arrow animation's own time.
            arrowAnimation.rectTransform.gameObject.SetActive(true);
            arrowAnimation.rectTransform.sizeDelta = minSize;
            Resize(arrowSizeShow, arrowAnimation, true, false, -1);
        }
    }

    void Resize ( Vector2 size ) => Resize ( size, bubbleAnimation, true, false, -1 );

    void Resize ( Vector2 size, RectAnimation rectAnimation, bool interrupt = true, bool deactivate = false, float alternateTime = -1 ) {
        // Each RectAnimation runs at most one resize; with interrupt false a running one is kept
        // and the request is dropped.
        if ( rectAnimation.currentAnimation != null ) {
            if ( !interrupt )
                return;
            StopCoroutine ( rectAnimation.currentAnimation );
        }
        rectAnimation.currentAnimation = ResizeCoroutine ( size, rectAnimation, deactivate, alternateTime );
        isResizing = true;
        StartCoroutine ( rectAnimation.currentAnimation );
    }

    IEnumerator ResizeCoroutine ( Vector2 size, RectAnimation rectAnimation, bool deactivate, float alternateTime ) {
        isResizing = true;
        // -1 means no override, so the RectAnimation's time is used.
        float time = ( alternateTime != -1 ) ? alternateTime : rectAnimation.time;
        Vector2 startingSize = rectAnimation.rectTransform.sizeDelta;
        // Progress advances by unscaled frame time: a 0.2 s resize at 60 fps takes about 13
        // frames, and LerpUnclamped lets the curves overshoot the target.
        for ( float percent = 0; percent <= 1; percent += Time.unscaledDeltaTime / time ) {
            rectAnimation.rectTransform.sizeDelta = new Vector2 ( Mathf.LerpUnclamped ( startingSize.x, size.x, rectAnimation.x.Evaluate ( percent ) ), Mathf.LerpUnclamped ( startingSize.y, size.y, rectAnimation.y.Evaluate ( percent ) ) );
            yield return null;
        }
        // Snaps to the exact target, since the loop stops short of percent 1.
        rectAnimation.rectTransform.sizeDelta = size;
        rectAnimation.currentAnimation = null;
        if ( deactivate ) rectAnimation.rectTransform.gameObject.SetActive ( false );
        if ( rectAnimation == bubbleAnimation ) BubbleEvent ();
        // isResizing is shared by bubble and arrow, so it clears only once neither is resizing.
        isResizing = bubbleAnimation.currentAnimation != null || arrowAnimation.currentAnimation != null;
    }

    void ShowButton () {
        if ( ContinueBlink == null || !continueButton ) return;
        StopCoroutine ( ContinueBlink );
        StartCoroutine ( ContinueBlink );
    }

    void HideButton () {
        if ( ContinueBlink == null || !continueButton ) return;
        StopCoroutine ( ContinueBlink );
        continueButton.gameObject.SetActive ( false );
    }

    /// <summary>
    /// Loops until stopped; ShowButton and HideButton are the only starters and stoppers, and
    /// HideButton also hides the object.
    /// </summary>
    IEnumerator Blink ( GameObject imgObj, float onTime = 0.2f, float offTime = 0.2f ) {
        while ( true ) {
            imgObj.SetActive ( true );
            yield return new WaitForSecondsRealtime ( onTime );
            imgObj.SetActive ( false );
            yield return new WaitForSecondsRealtime ( offTime );
        }
    }
    #endregion
}
