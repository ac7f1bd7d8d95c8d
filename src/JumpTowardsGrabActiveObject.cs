/*
 * Also skips target objects whose same-index grab object is safe when ignoreSafe is set, or
 * grabbed when ignoreGrabbed is set.
 */
using UnityEngine;

namespace BugAcademy
{
    public class JumpTowardsGrabActiveObject : JumpTowardsFreeActiveObject
    {
        public GrabObject[] grabObjects;
        public bool ignoreSafe, ignoreGrabbed;

        protected override bool Validate(int i)
        {
            // Indexes with no grab object (array too short or entry null) pass on the base check
            // alone.
            return base.Validate(i) && (grabObjects.Length <= i || grabObjects[i] == null || ((!ignoreSafe || !grabObjects[i].safe) && (!ignoreGrabbed || !grabObjects[i].isGrabbed)));
        }
    }
}
