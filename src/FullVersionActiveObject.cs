/*
 * When activated with a playableScene set, calls GetFullGame on it and passes the menu panel
 * prefab.
 */
using UnityEngine;
using UnityEngine.UI;

namespace BugAcademy
{
    public class FullVersionActiveObject : ActiveObject
    {
        public PlayableScene playableScene;
        public MenuPanel getFullVersionMenuPanelPrefab;

        public override void Activate(bool activate)
        {
            base.Activate(activate);
            if (IsActivated() && playableScene != null)
                playableScene.GetFullGame(getFullVersionMenuPanelPrefab);
        }
    }
}
