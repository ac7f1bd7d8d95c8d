/*
 * Keeps one UI indicator per tracked target and, after each frame's movement, places it on a
 * rectangle inset from the canvas edge and points it toward its target. Indicators are shown only
 * while their target is off screen. The inset shrinks as the target gets farther from the camera.
 * With restrictAngles, a 60-slot ring lets only one indicator claim each direction, so overlapping
 * arrows are hidden. When a target is gone, its indicator stays hidden until it reports it is no
 * longer visible, and is then destroyed.
 */
using System.Collections.Generic;
using UnityEngine;

namespace BugAcademy
{
    public class OffScreenIndicatorPanel : ActiveObject
    {

        public RectTransform canvasTransform;
        /// <summary>
        /// Read only in Awake; targets added later go through Add.
        /// </summary>
        public List<OffScreenTarget> targets;
        public Camera mainCamera;
        public bool restrictAngles = true;

        private List<MyIndicator> indicators;
        private MyIndicator[] anglesIndicators;
        /// <summary>
        /// Sixty slots give each slot six degrees of the full circle.
        /// </summary>
        private int anglesCount = 60;

        public void Add(OffScreenTarget target)
        {
            if (target != null)
            {
                MyIndicator indicator = Instantiate(target.indicatorPrefab, transform);
                indicator.transform.localScale = Vector3.one;
                indicator.target = target;
                indicators.Add(indicator);
            }
        }

        void Awake()
        {
            indicators = new List<MyIndicator>();
            foreach (OffScreenTarget target in targets) Add(target);
            // The slot array exists only if restrictAngles is on at Awake; LateUpdate indexes it
            // whenever the flag is set.
            if (restrictAngles) anglesIndicators = new MyIndicator[anglesCount];
        }

        void LateUpdate()
        {
            Vector3 center = Vector3.zero;


            if (restrictAngles)
            {
                for (int i = 0; i < anglesCount; i++)
                {
                    // Slots are claimed anew each frame, so earlier indicators in the list win any
                    // contest.
                    anglesIndicators[i] = null;
                }
            }

            for (int i = 0; i < indicators.Count; i++)
            {
                if (indicators[i].target != null)
                {
                    // Converting to Vector2 drops the depth axis, so distance is measured in the
                    // x-y plane only.
                    Vector2 playerOffset = mainCamera.transform.position - indicators[i].target.trackPosition;
                    float playerDist2D = Mathf.Abs(playerOffset.x) + Mathf.Abs(playerOffset.y);

                    // Up to a distance of 48 the divisor is 1 and the scale is 0.925; at a
                    // distance of 96 it is 1 - 0.075/3 = 0.975, so far targets sit closer to the
                    // canvas edge.
                    float indicatorScale = 1f - 0.075f / Mathf.Max(1f, (playerDist2D - 24f) / 24f);
                    Vector3 halfIndicatorSize = canvasTransform.rect.size * 0.5f * indicatorScale;

                    Vector3 screenPosition = PixelPlay.OffScreenIndicator.OffScreenIndicatorCore.GetScreenPosition(mainCamera, indicators[i].target.trackPosition);
                    bool visibility = PixelPlay.OffScreenIndicator.OffScreenIndicatorCore.IsTargetVisible(screenPosition);
                    // Shifts the origin to the screen centre, which matches the panel-local centre
                    // used below.
                    screenPosition -= new Vector3(mainCamera.pixelWidth / 2, mainCamera.pixelHeight / 2, 0f);

                    float angle = float.MinValue;
                    
					Vector3 screenEdgePosition = screenPosition;
                    PixelPlay.OffScreenIndicator.OffScreenIndicatorCore.GetArrowIndicatorPositionAndAngle(ref screenEdgePosition, ref angle, center, halfIndicatorSize);
                    
					// Converts the centred pixel offset into canvas units by the ratio of canvas
					// size to screen size.
					Vector3 uiEdgePosition = new Vector3(screenPosition.x / mainCamera.pixelWidth * canvasTransform.rect.width, screenPosition.y / mainCamera.pixelHeight * canvasTransform.rect.height, 0f);
                    // A target that falls inside the inset rectangle is drawn at its own position;
                    // otherwise it is drawn at the edge point the helper computed.
                    if (Mathf.Abs(uiEdgePosition.x - center.x) < halfIndicatorSize.x && Mathf.Abs(uiEdgePosition.y - center.y) < halfIndicatorSize.y)
                    {
                        indicators[i].transform.localPosition = uiEdgePosition;
                    }
					else
                    {
                        indicators[i].transform.localPosition = new Vector3(screenEdgePosition.x, screenEdgePosition.y, 0f);
                    }

                    indicators[i].Rotate(angle * Mathf.Rad2Deg);
                    indicators[i].visible = !visibility && IsActivated() && indicators[i].target.IsVisible() && indicators[i].target.gameObject.activeInHierarchy;

                    indicators[i].distance = playerDist2D;

                    if (restrictAngles && indicators[i].visible)
                    {
                        // The angle in radians becomes a fraction of a turn: at 0.1 rad, t*60 ≈
                        // 0.95, which rounds to slot 1, while the floor and ceiling claim slots 0
                        // and 1.
                        float t = angle / (2 * Mathf.PI);
                        int anglesIndex = Helper.Mod(Mathf.RoundToInt(t * anglesCount), anglesCount);
                       
                        // Only the rounded slot is checked, but both neighbouring slots are
                        // claimed, which blocks close directions on either side.
                        if (anglesIndicators[anglesIndex] == null)
                        {
                            anglesIndicators[Helper.Mod(Mathf.FloorToInt(t * anglesCount), anglesCount)] = indicators[i];
                            anglesIndicators[Helper.Mod(Mathf.CeilToInt(t * anglesCount), anglesCount)] = indicators[i];
                        }
						else
                        {
							indicators[i].visible = false;
                        }
                    }
                }
                else
                {
                    indicators[i].visible = false;
                    // Waits for the indicator's own fade to finish before removing it; the i--
                    // keeps the next indicator from being skipped.
                    if (!indicators[i].isReallyVisible)
                    {
                        Destroy(indicators[i].gameObject);
                        indicators.RemoveAt(i);
                        i--;
                    }
                }
            }

        }

    }
}
