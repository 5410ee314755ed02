/*
 * Typewriter reveal. Update raises the text's maxVisibleCharacters by letterCountIncrease every
 * secondsBetweenLetters until every character shows, then marks itself finished. With isLevelName
 * set, it also copies into textLevelName the prefix of the rich-text string stringLevelName up to
 * the last visible character, so both texts grow together, and it writes the full string at the
 * end.
 */
using UnityEngine;
using TMPro;

namespace BillionNemesis
{
    public class SimpleScrollingText : MonoBehaviour
    {
        public TMP_Text text;
        public int totalCharacters;
        public float secondsBetweenLetters = 0.025f;
        public bool running = true;
        public bool finished = false;

        public float cooldown = 0f;
        public int letterCountIncrease = 1;

        public TMP_Text textLevelName;
        public bool isLevelName = false;
        public string stringLevelName = null;

        public void Start()
        {
            if (text == null) text = GetComponent<TMP_Text>();
            Reset();
        }

        public void Reset()
        {
            text.ForceMeshUpdate(true, true);
            // The forced mesh update fills textInfo, so the count reflects the current text before
            // anything is hidden.
            totalCharacters = text.textInfo.characterCount;
            text.maxVisibleCharacters = 0;
        }

        public void Update()
        {
            if (!gameObject.activeInHierarchy || !running || finished) return;

            cooldown += Time.deltaTime;
            if (cooldown < secondsBetweenLetters) return;
            // Subtracting keeps the leftover time, but at most one step is taken per frame.
            cooldown -= secondsBetweenLetters;

            text.maxVisibleCharacters += letterCountIncrease;
            text.ForceMeshUpdate();

            if (isLevelName)
            {
                var lastVisibleLetterIndex = GetLastVisibleLetterIndex();

                // The source index of the last visible character sets the cut. When no character
                // is visible the index is -1, the cut is 0 and the copy is an empty string.
                var endIndex = Mathf.Min(1 + lastVisibleLetterIndex, stringLevelName.Length);
                int tagEndIndex;
                // If the cut lands on a '<', it is extended past the next '>'. For example, "<b>X"
                // with index 0 cuts at 3 and gives "<b>". With no closing '>' the cut stays where
                // it was.
                while (lastVisibleLetterIndex >= 0 && lastVisibleLetterIndex < stringLevelName.Length && stringLevelName[lastVisibleLetterIndex] == '<')
                {
                    tagEndIndex = stringLevelName.IndexOf('>', endIndex);
                    if (tagEndIndex == -1)
                    {
                        break;
                    }
                    endIndex = tagEndIndex + 1;
                    lastVisibleLetterIndex = tagEndIndex;
                }
                textLevelName.text = stringLevelName[..endIndex];
            }

            if (text.maxVisibleCharacters >= totalCharacters)
            {
                finished = true;
                running = false;
                // Replaces the partial copy with the whole string once the reveal is done.
                if (isLevelName) textLevelName.text = stringLevelName;
            }
        }

        /// <summary>
        /// Scans textInfo from the end, skips characters not marked visible, and returns the source
        /// index of the first visible one, or -1 if there is none.
        /// </summary>
        public int GetLastVisibleLetterIndex()
        {
            int result = -1;
            for (int i = text.textInfo.characterCount - 1; i >= 0; i--)
            {
                TMP_CharacterInfo characterInfo = text.textInfo.characterInfo[i];
                if (!characterInfo.isVisible)
                {
                    continue;
                }
                result = characterInfo.index;
                break;
            }
            return result;
        }
    }
}
