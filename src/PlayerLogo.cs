/*
 * Player variant that shows a logo before play. ShowLogo hides the main bug and points the camera
 * at the logo, and while it is shown the bugs get no UpdateControls call at all. Any button then
 * clears the logo, restores the main bug and camera, and fires onLogoClosed once.
 */
namespace BugAcademy
{
    public class PlayerLogo : Player
    {
        private DynamicObject _logo;

        public delegate void PlayerLogoDelegate();
        public PlayerLogoDelegate onLogoClosed;

        public void ShowLogo(DynamicObject logo)
        {
            _logo = logo;
            mainBug.gameObject.SetActive(false);
            followCamera.SetObjectToFollow(_logo, true);
        }

        protected override void UpdateControls(Controls controls)
        {
            if (_logo != null)
            {
                // controls is null while paused or before Rewired is ready.
                if (controls != null && controls.anyKey)
                {
                    _logo = null;
                    mainBug.gameObject.SetActive(true);
                    followCamera.SetObjectToFollow(mainBug, false);
                    if (onLogoClosed != null)
                    {
                        onLogoClosed();
                    }
                }
            }
            else
            {
                base.UpdateControls(controls);
            }
        }
    }
}
