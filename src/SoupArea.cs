/*
 * A fluid area that keeps a list of Vegetable bodies inside it and drains their fill over time,
 * destroying each once its fill reaches 0.01 or less; it sets mosquitoAllowed to false on wake.
 */
using System.Collections.Generic;
using UnityEngine;

namespace BugAcademy
{
    public class SoupArea : FluidArea
    {
        public float fillDecrease;

        private List<Vegetable> vegetables = new List<Vegetable>();

        protected override void Awake()
        {
            base.Awake();

            mosquitoAllowed = false;
        }

        protected override RigidbodyData GetNewRigidbodyData(Collider collider)
        {
            RigidbodyData rigidbodyData = base.GetNewRigidbodyData(collider);

            // Vegetables are listed only when a new rigidbody record is made and dropped when that
            // record is removed.
            Vegetable vegetable = rigidbodyData.rigidbody.GetComponent<Vegetable>();
            if (vegetable != null)
            {
                vegetables.Add(vegetable);
            }

            return rigidbodyData;
        }

        protected override void RemoveRigidbodyData(RigidbodyData data)
        {
            Vegetable vegetable = data.rigidbody.GetComponent<Vegetable>();
            if (vegetable != null && vegetables.Contains(vegetable))
            {
                vegetables.Remove(vegetable);
            }
        }

        private void Update()
        {
            if (vegetables != null)
            {
                for (int i = 0; i < vegetables.Count; i++)
                {
                    // Fill drops at fillDecrease per second and is clamped at 0: at 0.5 per second
                    // a fill of 1 lasts two seconds. Removing at i and stepping i back keeps the
                    // next item from being skipped.
                    vegetables[i].fill = Mathf.Max(0, vegetables[i].fill - fillDecrease * Time.deltaTime);
                    if (vegetables[i].fill <= 0.01f)
                    {
                        vegetables[i].Destroy();
                        vegetables.RemoveAt(i);
                        i--;
                    }
                }
            }
        }
    }
}
