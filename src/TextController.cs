using UnityEngine;
using UnityEngine.UI;

/// <summary>
/// The message box. The scripts call TextUpdate every frame once the text button was pressed,
/// with true only in the frame of a press: a press starts the next sentence, or shows the one
/// being revealed whole, and a press on the last sentence shown whole sets finish.
/// </summary>
public class TextController : MonoBehaviour
{
    public Text uiText;
    public bool finish = false;

    const float CHARS_PER_SECOND = 20f;
    string[] sentences = new string[0];
    int current = -1;
    int shown = 0;
    float startTime = 0f;

    /// <summary>
    /// Starts again before the first sentence and leaves uiText as it is until the next press.
    /// </summary>
    public void SetSentence(string[] _sentences)
    {
        sentences = _sentences;
        current = -1;
    }

    public void TextUpdate(bool _push)
    {
        if (_push)
        {
            if (current >= 0 && shown < sentences[current].Length)
            {
                shown = sentences[current].Length;
            }
            else if (current + 1 < sentences.Length)
            {
                current++;
                shown = 0;
                startTime = Time.time;
            }
            else
            {
                finish = true;
            }
        }
        if (current < 0) return;
        // Between presses the sentence is revealed a little further, by time.
        shown = Mathf.Clamp((int)((Time.time - startTime) * CHARS_PER_SECOND), shown, sentences[current].Length);
        uiText.text = sentences[current].Substring(0, shown);
    }
}
