/*
 * Shows the current level's star count as a row of images. It polls LevelProgress every frame and,
 * when the count changes, swaps the sprites and plays a rising or falling sound.
 */
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.UI;

namespace BugAcademy
{
    public class StarsPanel : MyMonoBehaviour
    {
        public Sprite enabledSprite;
        public Sprite disabledSprite;
        public List<Image> starsImages;
        public AudioActiveObject audioUp;
        public AudioActiveObject audioDown;

        private int lastStarsCount;

        void Start()
        {
            lastStarsCount = LevelProgress.currentLevelProgress.stars;
            UpdateStars(lastStarsCount);
        }

        void Update()
        {
            int starsCount = LevelProgress.currentLevelProgress.stars;
            if (starsCount != lastStarsCount)
            {
                // The second Play argument grows by 0.15 per star, so three stars give 1.45.
                UpdateStars(starsCount);
                (starsCount > lastStarsCount ? audioUp : audioDown).Play(1f, 1f + starsCount*0.15f);
            }
            lastStarsCount = starsCount;
        }

        private void UpdateStars(int starsCount)
        {
            for (int i = 0; i < starsImages.Count; i++)
            {
                // With 2 stars, images 0 and 1 are enabled; stars beyond the number of images are
                // not shown.
                starsImages[i].sprite = starsCount > i ? enabledSprite : disabledSprite;
            }
        }
    }
}
