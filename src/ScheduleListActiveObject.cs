/*
 * Each activation queues a copy of every list entry with an absolute due time. Update then
 * activates each entry's object with true once its time has come and drops it from the queue.
 */
using System.Collections.Generic;
using UnityEngine;

namespace BugAcademy
{
    public class ScheduleListActiveObject : ActiveObject
    {
        [System.Serializable]
        public class ScheduleListData
        {
            public float time;
            public ActiveObject activeObject;
        }
        public ScheduleListData[] list;
        private List<ScheduleListData> queue = new List<ScheduleListData>();

        public override void Activate(bool activate)
        {
            base.Activate(activate);
            if (IsActivated())
            {
                for (int i = 0; i < list.Length; i++)
                {
                    ScheduleListData data = new ScheduleListData();
                    // The stored offset becomes absolute: offsets 0 and 1.5 activated at 10 s fall
                    // due at 10 and 11.5. Repeated activations add more copies, and deactivation
                    // leaves the queue as it is.
                    data.time = Time.time + list[i].time;
                    data.activeObject = list[i].activeObject;
                    queue.Add(data);
                }
            }
        }

        protected override void Update()
        {
            base.Update();
            for (int i = 0; i < queue.Count; i++)
            {
                if (queue[i].time <= Time.time)
                {
                    queue[i].activeObject.Activate(true);
                    queue.RemoveAt(i);
                    // Steps back after RemoveAt so the entry shifted into slot i is checked too.
                    i--;
                }
            }
        }
    }
}
