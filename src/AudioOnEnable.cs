/*
 * Plays the assigned audio source each time the object is enabled, and does nothing when none is
 * assigned.
 */
using UnityEngine;

namespace BillionNemesis
{
    public class AudioOnEnable : MonoBehaviour
    {
        public AudioSource audioSource;

        public void OnEnable()
        {
            if (audioSource == null)
                return;
            audioSource.Play();
        }
    }
}
