using BillionNemesis.Func;
using UnityEngine;

namespace BillionNemesis
{
    /// <summary>
    /// Frees the player from an enemy case: a trigger nudges the player upward until the case's
    /// "Opener" child becomes active, then the case colliders are turned off.
    /// </summary>
    public class CaseUnstucker : MonoBehaviour
    {
        public GameObject opener;
        public EnemyIdentifier eid;

        public CaseUnstuckerTrigger trigger;

        public float distanceLimit = 3.0f;

        public void Awake()
        {
            opener = transform.Find("Opener")?.gameObject;
            eid = GetComponentInChildren<EnemyIdentifier>(true);

            // *Very* cheap hack to make case unstuckers within arenas (which are located too close to the ground) stop knocking the player out of bounds.
            // Make an Arena Adjuster trigger, but about its origin point, and right transform a bit, and then up a bit.
            // ArenaAdjuster itself makes a box trigger, so let's use that function again, with different values.
            if (transform.Find("CaseUnstuckerTrigger") == null)
            {
                // Stolen from ArenaAdjuster.Awake
                Vector3 corner = transform.position + 0.5f * transform.right + 0.5f * transform.up + 0.5f * transform.forward;
                // oppositeCorner lies 4 x 7.5 x 4 from corner, so the trigger is that size wherever the
                // case stands.
                Vector3 oppositeCorner = corner + new Vector3(4f, 7.5f, 4f);

                // Then make its position stolen from nearmisser.cs
                var t = ArenaFuncs.MakeTrigger(transform, "CaseUnstuckerTrigger", corner, oppositeCorner).transform;
                // Repositions the trigger to a fixed offset of 2.5 right, 4.25 up and 2.5 forward
                // from the case origin, overriding whatever MakeTrigger placed.
                t.position = transform.position + 2.5f * transform.right + 4.25f * transform.up + 2.5f * transform.forward;
                t.localRotation = Quaternion.identity;
                t.name ="CaseUnstuckerTrigger";

                // And now the script.
                trigger = t.GetOrAddComponent<CaseUnstuckerTrigger>();
                trigger.eid = eid;
                trigger.caseUnstucker = this;
            }
        }

        public void Update()
        {
            // Does nothing until the opener exists and is active; once it is, the colliders are
            // disabled one time and this component switches itself off.
            if (opener == null || !opener.activeSelf) return;

			if (opener.activeSelf)
			{
                DisableColliders();
                this.enabled = false;
			}
        }


        /// <summary>
        /// Expects all four named cube children and a Collider on this object; a missing one
        /// throws.
        /// </summary>
        public void DisableColliders()
        {
            var cubes = new Transform[] { transform.Find("Cube (41)"), transform.Find("Cube (42)"), transform.Find("Cube (43)"), transform.Find("Cube (44)") };
            foreach (Transform t in cubes)
            {
                foreach (Collider c in t.GetComponentsInChildren<Collider>(true))
                    c.enabled = false;
            }

            GetComponent<Collider>().enabled = false;
        }
    }

}
