/*
 * Holds two optional child objects, top and middle, and shows one of them while hiding the other;
 * a static helper gathers Blocks from a set of objects.
 */
using System.Collections.Generic;
using UnityEngine;

namespace BugAcademy
{
    public class Block : MyMonoBehaviour
    {
        public GameObject top;
        public GameObject middle;

        /// <summary>
        /// Takes at most one Block per input object, the first GetComponentInChildren finds;
        /// objects with none are skipped, so the list can be shorter than the array.
        /// </summary>
        public static List<Block> GetBlocks(GameObject[] gameObjects)
        {
            List<Block> blocks = new List<Block>();
            foreach (GameObject gameObject in gameObjects)
            {
                Block block = gameObject.GetComponentInChildren<Block>();
                if (block != null)
                {
                    blocks.Add(block);
                }
            }
            return blocks;
        }

        public void SetTop()
        {
            if (top != null)
            {
                top.SetActive(true);
            }
            if (middle != null)
            {
                middle.SetActive(false);
            }
        }

        public void SetMiddle()
        {
            if (top != null)
            {
                top.SetActive(false);
            }
            if (middle != null)
            {
                middle.SetActive(true);
            }
        }
    }
}
