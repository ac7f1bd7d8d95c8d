/*
 * Player variant that can give input to a PlayableCow instead of the bugs. Setting cow unlinks and
 * destroys the previous cow's object and links the new one. It then retargets the camera at the
 * cow, or back at the main bug, with spring strength reset to 0 so the camera pull builds up
 * gradually.
 */
using UnityEngine;

namespace BugAcademy
{
    public class PlayerPlayableCow : Player
    {
        private PlayableCow _cow;
        float delayTimer = Mathf.Infinity;

        public PlayableCow cow
        {
            get
            {
                return _cow;
            }
            set
            {
                if (_cow != value)
                {
                    if (_cow != null)
                    {
                        _cow.player = null;
                        _cow.dynamicObject.Destroy();
                    }
                    _cow = value;
                    if (_cow != null)
                    {
                        _cow.player = this;
                    }
                    if (followCamera != null)
                    {
                        followCamera.springStrength = 0;
                        if (_cow != null)
                        {
                            followCamera.SetObjectToFollow(_cow.dynamicObject, false);
                        }
                        else if (mainBug != null)
                        {
                            followCamera.SetObjectToFollow(mainBug, false);
                        }
                    }
                }
            }
        }

        /// <summary>
        /// While a live cow exists it takes the input, the bugs get null, and the camera spring
        /// rises by 0.4 per second. Once the cow is gone, the bugs regain input after more than 1
        /// second, and the spring rises by 0.1 per second after 0.25 s. delayTimer starts at
        /// infinity, so there is no wait before the first cow.
        /// </summary>
        protected override void UpdateControls(Controls controls)
        {
            if (cow != null && !cow.dynamicObject.isDestroyed)
            {
                cow.UpdateControls(controls);
                base.UpdateControls(null);
                followCamera.springStrength += Time.deltaTime * 0.4f;
                delayTimer = 0;
            }
            else
            {
                delayTimer += Time.deltaTime;
                if (delayTimer > 1)
                {
                    base.UpdateControls(controls);
                }
                if (delayTimer > 0.25f)
                {
                    followCamera.springStrength += Time.deltaTime * 0.1f;
                }
            }
        }
    }
}
