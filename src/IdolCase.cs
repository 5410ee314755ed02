/*
 * Once the idol reference becomes null, hides the OpenAlertParent child and then disables itself
 * so it does no further per-frame work.
 */
using UnityEngine;

// Ported from original Billion
namespace BillionNemesis
{
    public class IdolCase : MonoBehaviour
    {
        public Idol idol;
        public Transform openAlertParent;

        public void Start()
        {
            openAlertParent = transform.Find("OpenAlertParent");
        }

        public void Update()
        {
            if (idol != null) return;
            
            openAlertParent.gameObject.SetActive(false);

            enabled = false;
        }
    }
}
