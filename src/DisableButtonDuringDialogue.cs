/*
 * Mirrors the static dialogueActive flag onto the attached Button each frame, disabling it during
 * dialogue.
 */
using UnityEngine;
using UnityEngine.UI;

[RequireComponent(typeof(Button))]
public class DisableButtonDuringDialogue : MonoBehaviour
{
    private Button button;

    void Awake()
    {
        button = GetComponent<Button>();
    }

    void Update()
    {
        // Rewritten every frame, so other scripts' changes to interactable are overwritten.
        if (DialogueManager.dialogueActive)
        {
            button.interactable = false;
        }
        else
        {
            button.interactable = true;
        }
    }
}
