// Stand-in for the Unity engine's TextMesh Pro (TMPro): text with its alignment, size and the
// visible-character count; the text info lists the characters outside rich-text tags.
using System.Collections.Generic;

namespace TMPro
{
    using UnityEngine;

    public enum TextAlignmentOptions { TopLeft, Center }
    public enum VerticalAlignmentOptions { Top, Middle }
    public enum HorizontalAlignmentOptions { Left, Center }

    public struct TMP_CharacterInfo
    {
        public char character;
        public int index;
        public bool isVisible;
    }

    public class TMP_TextInfo
    {
        public int characterCount;
        public TMP_CharacterInfo[] characterInfo = System.Array.Empty<TMP_CharacterInfo>();
    }

    public class TMP_FontAsset : Object { }

    public class TMP_Text : UnityEngine.UI.MaskableGraphic
    {
        public string text = "";
        public float fontSize = 36f;
        public float lineSpacing;
        public TextAlignmentOptions alignment = TextAlignmentOptions.TopLeft;
        public VerticalAlignmentOptions verticalAlignment = VerticalAlignmentOptions.Top;
        public HorizontalAlignmentOptions horizontalAlignment = HorizontalAlignmentOptions.Left;
        public int maxVisibleCharacters = 99999;
        public bool enableWordWrapping = true;
        public TMP_FontAsset font;
        public Material fontMaterial;
        public Color32 outlineColor;

        public TMP_TextInfo textInfo { get; } = new();

        /// <summary>Lays the text out again: every character outside a rich-text tag is counted, with
        /// its index in the source string; white space is not visible.</summary>
        public void ForceMeshUpdate(bool ignoreActiveState = false, bool forceTextReparsing = false)
        {
            var characters = new List<TMP_CharacterInfo>();
            string source = text ?? "";
            for (int i = 0; i < source.Length; i++)
            {
                if (source[i] == '<')
                {
                    int end = source.IndexOf('>', i);
                    if (end > i)
                    {
                        i = end;
                        continue;
                    }
                }
                characters.Add(new TMP_CharacterInfo
                {
                    character = source[i],
                    index = i,
                    isVisible = !char.IsWhiteSpace(source[i]) && characters.Count < maxVisibleCharacters,
                });
            }
            textInfo.characterInfo = characters.ToArray();
            textInfo.characterCount = characters.Count;
        }
    }

    public class TextMeshProUGUI : TMP_Text { }
}
