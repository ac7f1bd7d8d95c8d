/*
 * ExitPipe variant whose spawn point is stored in local space and returned in world space.
 */
using UnityEngine;

namespace BugAcademy
{
    public class SelectLevelPipe : ExitPipe
    {
        public Vector3 spawnPointLocal = Vector3.zero;

        public Vector3 GetSpawnPoint()
        {
            return transform.TransformPoint(spawnPointLocal);
        }
    }
}
