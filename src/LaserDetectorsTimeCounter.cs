/*
 * Measures elapsed time with penalties: the first GetTime call sets time to zero, and once
 * started, later calls add frame time. An activator signal of true starts the clock. Each laser
 * detector hit adds laserDetectorPenalty seconds and also starts the clock when
 * laserDetectorStartsTime is set. Events before the first GetTime call are ignored.
 */
using UnityEngine;

namespace BugAcademy
{
    public class LaserDetectorsTimeCounter : TimeCounter
    {
        public Activator[] oneTimeActivators;
        public LaserDetector[] laserDetectors;
        public float laserDetectorPenalty;
        private float? time = null;
        private bool started = false;
        public bool laserDetectorStartsTime;

        private void Awake()
        {
            for (int i = 0; i < oneTimeActivators.Length; i++)
            {
                if (oneTimeActivators[i] != null)
                {
                    oneTimeActivators[i].onActivate = OnOneTimeActivator;
                }
            }
            for (int i = 0; i < laserDetectors.Length; i++)
            {
                if (laserDetectors[i] != null)
                {
                    laserDetectors[i].onDetected = OnLaserDetector;
                }
            }
        }

        public override float GetTime()
        {
            if (time == null)
            {
                time = 0;
            }
            else if (started)
            {
                // Time advances only inside GetTime, by one frame's delta per call.
                time += Time.deltaTime;
            }
            return time.Value;
        }

        private void OnOneTimeActivator(bool active)
        {
            if(time != null)
            {
                // Once started, the clock never stops; a false signal is ignored.
                started = started || active;
            }
        }

        private void OnLaserDetector(LaserDetector laserDetector, Bug bug)
        {
            if (time != null)
            {
                time += laserDetectorPenalty;
                started = started || laserDetectorStartsTime;
            }
        }
    }
}
