/*
 * Keeps one indicator per tracked object inside a radar area, mapping each object's world x and y
 * through worldRect into radarRect every frame.
 */
using System.Collections.Generic;
using UnityEngine;

namespace BugAcademy
{
    public class Radar : MyMonoBehaviour
    {
        List<GameObject> indicators;
        public List<GameObject> objects;
        public GameObject prefab;
        public Rect worldRect;
        public Rect radarRect;

        void Awake()
        {
            indicators = new List<GameObject>();
            foreach (GameObject o in objects)
            {
                // Indicators are made only for objects listed at Awake; the Update loop stops at
                // the shorter of the two lists.
                indicators.Add(GameObject.Instantiate(prefab, transform));
            }
        }

        void Update()
        {
            for (int i = 0; i < objects.Count && i < indicators.Count; i++)
            {
                // Each axis is normalised and clamped, so objects outside worldRect sit on the
                // radar edge. For example, worldRect x 0..100 and radarRect x -50..50 put an
                // object at x 25 at -25.
                indicators[i].transform.localPosition = new Vector3(
                    radarRect.xMin + Mathf.Clamp01((objects[i].transform.position.x - worldRect.xMin) / worldRect.width) * radarRect.width,
                    radarRect.yMin + Mathf.Clamp01((objects[i].transform.position.y - worldRect.yMin) / worldRect.height) * radarRect.height,
                    0
                );
            }
        }

    }
}
