/*
 * Scales the pitch of every music theme. Enabling applies a fixed multiplier, and Slow with
 * reversed set undoes it by dividing, while a counter tracks the net number of applications.
 * Separately, GradualPitchChange starts a ramp in Update that moves each theme's pitch toward its
 * pitch at the start of the ramp times a target multiplier, and the ramp switches itself off once
 * every theme arrives.
 */
using System.Collections.Generic;
using UnityEngine;

namespace BillionNemesis
{
    public class MusicSlower : MonoBehaviour
    {
        public float multiplier = 0.1f;
        public int slowedCounter = 0;
        // NEW HOT MUSIC GRADUALLY SPEEDING FEAR OF FAILURE GRADUAL PITCH!!!!!!
        public bool isGradualPitch = false;
        public float gradualPitchSpeed = 0.2f;
        public float gradualPitchMultiplierTarget = 1.25f;
        public Dictionary<int, float> gradualPitchOriginals = new Dictionary<int, float>();
        public bool gradualPitchOriginalsSet = false;
        public void OnEnable()
        {
            Slow();
        }
        public void Slow(bool reversed = false)
        {
            if (MusicManager.Instance == null)
                return;
            foreach (AudioSource theme in MusicManager.Instance.allThemes){
                float ogPitch = theme.GetPitch();
                // Reversing multiplies by the reciprocal, so with a multiplier of 0.1 a pitch of 1
                // becomes 0.1 and is restored to 1.
                theme.SetPitch(ogPitch * (!reversed ? multiplier : 1f / multiplier));
            }
            slowedCounter += !reversed ? 1 : -1;
        }
        public void Update(){
            if (!isGradualPitch || MusicManager.Instance == null)
                return;
            bool valuesReset = true;
            foreach (AudioSource theme in MusicManager.Instance.allThemes){
                // IndexOf gives each theme a stable key into the originals dictionary; a theme
                // listed twice shares the key of its first occurrence.
                int themeIndex = System.Array.IndexOf(MusicManager.Instance.allThemes, theme);
                // Originals are captured only on the first Update after a ramp starts, so later
                // frames keep ramping from that same baseline.
                if (!gradualPitchOriginalsSet){
                    gradualPitchOriginals[themeIndex] = theme.GetPitch();
                }
                // At speed 0.2 per second, a pitch of 1 with target multiplier 1.25 reaches 1.25
                // after 1.25 seconds.
                float target = Mathf.MoveTowards(theme.GetPitch(),
                    gradualPitchOriginals[themeIndex] * gradualPitchMultiplierTarget,
                    gradualPitchSpeed * Time.deltaTime);
                theme.SetPitch(target);
                if (theme.GetPitch() != gradualPitchOriginals[themeIndex] * gradualPitchMultiplierTarget)
                    valuesReset = false;
            }
            // The flag is set after the loop so that every theme records its original in the same
            // frame.
            if (!gradualPitchOriginalsSet)
                gradualPitchOriginalsSet = true;
            // The ramp stops only when every theme sits exactly on its target, which MoveTowards
            // reaches because it lands exactly on it.
            if (valuesReset)
                isGradualPitch = false;
        }
        public void GradualPitchChange(float gradualPitchMultiplierTarget = 1.25f, float gradualPitchSpeed = 0.2f){
            isGradualPitch = true;
            this.gradualPitchMultiplierTarget = gradualPitchMultiplierTarget;
            this.gradualPitchSpeed = gradualPitchSpeed;
            // Clearing the flag makes the next Update capture the current pitches as the new
            // baseline.
            gradualPitchOriginalsSet = false;
        }
    }
}
