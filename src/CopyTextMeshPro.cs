/*
 * Every LateUpdate, mirrors another TMP text's parsed text, with rich-text tags stripped, into
 * this object's text.
 */
using UnityEngine;
using TMPro;

[RequireComponent(typeof(TMP_Text))]
public class CopyTextMeshPro : MonoBehaviour
{
    TMP_Text text;

    public TMP_Text sourceText;

    private void Awake()
    {
        text = GetComponent<TMP_Text>();
    }

    private void LateUpdate()
    {
        text.SetText(sourceText.GetParsedText());
    }
}
