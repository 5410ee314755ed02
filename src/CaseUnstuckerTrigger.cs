/*
 * While the player stays in this trigger, the player is pushed 10 units along the parent's up axis
 * every physics step, but only while the CaseUnstucker is still enabled (its Update turns it off
 * once the opener is active) and has an enemy, and the player's rigidbody isn't kinematic.
 */
using UnityEngine;

namespace BillionNemesis
{
    public class CaseUnstuckerTrigger : MonoBehaviour
    {
        public EnemyIdentifier eid;
        public CaseUnstucker caseUnstucker;



        public void OnTriggerStay(Collider other)
        {
            if (!other.CompareTag("Player")) return;
            if (!caseUnstucker.enabled) return;
            if (eid == null) return;
			if (NewMovement.Instance.rb.isKinematic) return;

            NewMovement.Instance.transform.position += 10f * transform.parent.up;
        }
    }

}
