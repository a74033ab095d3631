using System.Collections.Generic;
using UnityEngine;

/// <summary>
/// The game's sentences, read on first use from Resources/Sentences/en.txt: one a line as
/// "INDEX=text". English is the only language shipped.
/// </summary>
public class SentencesReader
{
    static SentencesReader reader;

    public static SentencesReader instance
    {
        get
        {
            if (reader == null)
            {
                reader = new SentencesReader();
            }
            return reader;
        }
    }

    Dictionary<int, string> sentences = new Dictionary<int, string>();

    SentencesReader()
    {
        TextAsset file = Resources.Load<TextAsset>("Sentences/en");
        foreach (string line in file.text.Split('\n'))
        {
            int separator = line.IndexOf('=');
            int index;
            if (separator > 0 && int.TryParse(line.Substring(0, separator), out index))
            {
                sentences[index] = line.Substring(separator + 1).TrimEnd('\r');
            }
        }
    }

    // language -1 is the current language.
    public string Translation(int index, int language = -1)
    {
        string sentence;
        return sentences.TryGetValue(index, out sentence) ? sentence : string.Empty;
    }
}
