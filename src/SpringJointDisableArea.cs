/*
 * Switches off any SpringJointArea on the entering collider's own object and switches it back on
 * when that collider leaves, through its disable property, which also drops that area's joints.
 */
using UnityEngine;

namespace BugAcademy
{
    public class SpringJointDisableArea : Area
    {
        private void OnTriggerEnter(Collider other)
        {
            SpringJointArea springJointArea = other.GetComponent<SpringJointArea>();
            if (springJointArea != null)
            {
                springJointArea.disable = true;
            }
        }

        private void OnTriggerExit(Collider other)
        {
            SpringJointArea springJointArea = other.GetComponent<SpringJointArea>();
            if (springJointArea != null)
            {
                springJointArea.disable = false;
            }
        }
    }
}
