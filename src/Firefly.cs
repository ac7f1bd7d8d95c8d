/*
 * A fly carrying lights. When randomColor is set, Awake keeps exactly one randomly chosen light
 * active before base setup runs. GetLight returns the first active light, or null if none is
 * active.
 */
using System.Collections.Generic;
using UnityEngine;

namespace BugAcademy
{
  public class Firefly : Fly
  {
    [Header("Firefly")]
    public List<Light> lights;
    public bool randomColor = false;

    public override BugType bugType
    {
      get { return BugType.Firefly; }
    }

    protected override void Awake()
    {
      if (randomColor && lights.Count > 0)
      {
        // The upper bound is excluded, so r is always a valid index.
        int r = Random.Range(0, lights.Count);

        for (int i = 0; i < lights.Count; i++)
        {
          lights[i].gameObject.SetActive(i == r);
        }
      }

      base.Awake();
    }

    public Light GetLight()
    {
      for (int i = 0; i < lights.Count; i++)
      {
        if (lights[i].gameObject.activeSelf)
        {
          return lights[i];
        }
      }

      return null;
    }
  }
}
