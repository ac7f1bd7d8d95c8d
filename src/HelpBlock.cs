/*
 * Only exposes a MeshRenderer reference for other code to assign; it has no logic.
 */
using UnityEngine;

namespace BugAcademy
{
    public class HelpBlock : MonoBehaviour
    {
        public MeshRenderer imageMeshRenderer;
    }
}
