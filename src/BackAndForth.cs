/*
 * Moves the object along its local Z axis between two positions at a fixed speed and reverses
 * direction whenever it reaches the current target. Configure sets the speed and both ends and
 * returns the component for chaining.
 */
using UnityEngine;

namespace BillionNemesis
{
    public class BackAndForth : MonoBehaviour
    {
        public float speed = 10f;
        public float startZ = 0f;
        public float endZ = -40f;
        public bool forward = true;
        public void FixedUpdate()
        {
            Vector3 currentPos = transform.localPosition;
            Vector3 target;
            if (forward)
            {
                target = new(currentPos.x, currentPos.y, endZ);
                transform.localPosition = Vector3.MoveTowards(currentPos, target, speed * Time.deltaTime);
            }
            else
            {
                target = new(currentPos.x, currentPos.y, startZ);
                transform.localPosition = Vector3.MoveTowards(currentPos, target, speed * Time.deltaTime);
            }
            // MoveTowards never overshoots, so the position lands on the target and this check
            // fires; at speed 10 with a 0.02 step it moves 0.2 units per tick, so it goes from 0
            // to -40 in 200 ticks.
            if (transform.localPosition == target)
                forward = !forward;
        }
        public BackAndForth Configure(float speed = 10f, float startZ = 0f, float endZ = -40f){
            this.speed = speed;
            this.startZ = startZ;
            this.endZ = endZ;
            return this;
        }
    }
}
