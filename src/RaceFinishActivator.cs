/*
 * Tracks laps through checkpoints that must be entered in order. Only the next checkpoint is
 * active and wired to OnCheckpointAreaEnter; entering it hides it and enables the following one,
 * wrapping around. Passing checkpoint 0 counts a lap, and onFinish fires once lap exceeds
 * lapsCount.
 */
using UnityEngine;

namespace BugAcademy
{
    public class RaceFinishActivator : FinishActivator
    {
        public CheckpointArea[] checkpointAreas;
        private int index = 0;
        public int lapsCount;
        [HideInInspector]
        public int lap = 0;

        private void Awake()
        {
            for(int i=0; i<checkpointAreas.Length; i++)
            {
                checkpointAreas[i].onEnter = null;
                checkpointAreas[i].gameObject.SetActive(false);
            }
            checkpointAreas[0].onEnter = OnCheckpointAreaEnter;
            checkpointAreas[0].gameObject.SetActive(true);
        }

        private void OnCheckpointAreaEnter(CheckpointArea checkpointArea)
        {
            checkpointArea.gameObject.SetActive(false);
            if(index == 0)
            {
                // The first pass through checkpoint 0 is the start, so with lapsCount 3 the finish
                // comes on the fourth pass.
                lap++;
            }
            index = (index + 1) % checkpointAreas.Length;
            if(lap > lapsCount && onFinish != null)
            {
                onFinish();
            }
            checkpointAreas[index].onEnter = OnCheckpointAreaEnter;
            checkpointAreas[index].gameObject.SetActive(true);
        }

        public override string GetLabelText()
        {
            return Mathf.Min(lap, lapsCount).ToString() + "/" + lapsCount;
        }
    }
}
