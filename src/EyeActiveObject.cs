/*
 * Turns this transform toward activatedEulerAngles while activated. Otherwise it looks at the
 * first main bug inside its trigger, or returns to iddleEulerAngles when none is there.
 * OnTriggerEnter and OnTriggerExit keep the bug list for Update to read.
 */
using System.Collections.Generic;
using UnityEngine;

namespace BugAcademy
{
    public class EyeActiveObject : ActiveObject
    {
        public Vector3 activatedEulerAngles, iddleEulerAngles;
        public float speed = 10.0f;
        private List<Bug> bugs = new List<Bug>();
        private Vector3 targetEulerAngles;

        private void Start()
        {
            targetEulerAngles = iddleEulerAngles;
        }

        protected override void Update()
        {
            base.Update();
            if (IsActivated())
                targetEulerAngles = activatedEulerAngles;
            else if (bugs.Count > 0)
                targetEulerAngles = Quaternion.LookRotation(bugs[0].transform.position - this.transform.position).eulerAngles;
            else
                targetEulerAngles = iddleEulerAngles;
            // Each frame covers a fraction min(1, deltaTime × speed) of the difference from
            // Helper.EulerAnglesDifference; speed 10 at 0.02 s covers a fifth, giving an eased
            // approach.
            base.transform.eulerAngles += Helper.EulerAnglesDifference(targetEulerAngles, base.transform.eulerAngles) * Mathf.Min(1.0f, Time.deltaTime * speed);
        }

        private void OnTriggerEnter(Collider other)
        {
            if (!other.isTrigger)
            {
                Bug bug = other.gameObject.GetComponentInParent<Bug>();
                // Trigger colliders are ignored and Contains keeps the list free of duplicates;
                // only main bugs are added, so bugs[0] is the earliest one still inside.
                if (bug != null && bug.IsMainBug() && !bugs.Contains(bug))
                    bugs.Add(bug);
            }
        }

        private void OnTriggerExit(Collider other)
        {
            if (!other.isTrigger)
            {
                Bug bug = other.gameObject.GetComponentInParent<Bug>();
                if (bug != null && bugs.Contains(bug))
                    bugs.Remove(bug);
            }
        }
    }
}
