/*
 * Makes coin-activated objects reject coins. A Harmony prefix on CoinActivated's trigger handler
 * reverses any coin's velocity and shows a HUD message instead of running the original handler,
 * but only on objects that carry the bounce-off component. Messages come in order from the first
 * list; after its last entry the component switches for good to the second list, which then cycles
 * endlessly.
 */
using BillionNemesis.Func;
using HarmonyLib;
using UnityEngine;

namespace BillionNemesis
{
    public class CoinAcitvatedBounceOff : MonoBehaviour
    {
        public HudMessage hudMessage = null;
        public int nextMessageIndex = 0;
        public bool special = false;
        public string[] messages = {
            "<color=#0ff>I have no need for your low-grade coins.</color>",
            "<color=#0ff>Go away, tin can.</color>",
            "<color=#0ff>Why are you so insistent on bothering me?</color>"
        };
        public string[] specialMessages = {
            "<color=#0ff>Don't mess with me. Bitch. I'll fuck you up.</color>",
            "<color=#0ff>I'll call Salmagundi on your ass. Stop. Now.</color>",
            "<color=#0ff>You're on my ferry. And I'm the Ferryman. Do you get that?</color>",
            "<color=#0ff>How many <b>rare oars</b> do you own?</color>"
        };
        /// <summary>
        /// The HUD message is created on first use and reused afterwards, with only its text
        /// replaced before each play.
        /// </summary>
        public void PlayMessage(){
            if (hudMessage != null){
                hudMessage.message = PickMessage();
                hudMessage.PlayMessage();
            } else {
                hudMessage = ObjectActivatorFuncs.AddHudMessage(gameObject, PickMessage(), true,
                    3.5f, false, true, "", true, false);
                hudMessage.dontActivateOnTriggerEnter = true;
                hudMessage.PlayMessage();
            }

        }
        public string PickMessage(){
            if (special)
                return PickSpecialMessage();
            // With three messages the indexes go 0, 1, 2; picking index 2 makes the counter reach
            // 3, which flips to the special list and resets to 0, so that list starts at its first
            // entry.
            int pickedIndex = nextMessageIndex;
            nextMessageIndex++;
            if (nextMessageIndex >= messages.Length) {
                special = true;
                nextMessageIndex = 0;
            }
            return messages[pickedIndex];
        }
        public string PickSpecialMessage(){
            // With four special messages this gives indexes 0, 1, 2, 3, 0, and so on without end.
            int pickedIndex = nextMessageIndex;
            nextMessageIndex++;
            if (nextMessageIndex >= specialMessages.Length)
                nextMessageIndex = 0;
            return specialMessages[pickedIndex];
        }
    }
    [HarmonyPatch(typeof(CoinActivated), "OnTriggerEnter")]
    public static class CoinAcitvatedBounceOffPatch
    {
        /// <summary>
        /// Returning false skips the original trigger handler; returning true lets it run as normal
        /// for anything that is not a coin, or for objects without the component.
        /// </summary>
        public static bool Prefix(Collider other, CoinActivated __instance)
        {
            if (other.CompareTag("Coin"))
            {
                if(!__instance.TryGetComponent(out CoinAcitvatedBounceOff bounceOff))
                    return true;
                // Negating the velocity sends the coin back the way it came.
                other.GetComponent<Rigidbody>().velocity *= -1;
                bounceOff.PlayMessage();
                return false;
            }
            return true;
        }
    }
}
