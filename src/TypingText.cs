using System;

using UnityEngine;

[System.Serializable]
public class TypingText : MonoBehaviour
{
    public float letterPause = 0.2f;
    public AudioClip sound;
    public float delay;

    private char[] word;
    private int index;

    public virtual void OnEnable()
    {
        // The text is captured only while word is null. OnDisable puts the whole text back and
        // clears it, so on each enable the label's current text is taken again.
        if (word == null) word = this.guiText.text.ToCharArray();
        this.guiText.text = string.Empty;
        // Starting at -1 lets the first tick show the character at index 0.
        index = -1;
        CancelInvoke("TypeText");
        InvokeRepeating("TypeText", delay, letterPause);
    }

    public virtual void OnDisable()
    {
        this.guiText.text = new string(word);
        word = null;
        CancelInvoke("TypeText");
    }

    public virtual void TypeText()
    {
        // Once every character is shown, further ticks do nothing until disabled. An empty text
        // shows nothing.
        if (index < word.Length - 1) index++;
        else return;
        this.guiText.text += word[index];
        if (sound) audio.PlayOneShot(sound);
    }
}
