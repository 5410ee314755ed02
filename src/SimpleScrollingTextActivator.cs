/*
 * Enabling this object resumes the linked scrolling text and disabling it pauses the text. A text
 * that has already finished stays stopped, because its Update checks finished.
 */
using TMPro;
using UnityEngine;

namespace BillionNemesis
{
    public class SimpleScrollingTextActivator : MonoBehaviour
    {
        public SimpleScrollingText simpleScrollingText;

        public void OnEnable()
        {
            simpleScrollingText.running = true;
        }

        public void OnDisable()
        {
            simpleScrollingText.running = false;
        }
    }
}
