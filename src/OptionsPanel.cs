/*
 * Binds two sliders to exposed mixer volumes, mapping slider values from 0 to 1 onto -80 to 0 dB
 * along a logarithmic curve.
 */
using UnityEngine;
using UnityEngine.Audio;
using UnityEngine.UI;

namespace BugAcademy
{
    public class OptionsPanel : MyMonoBehaviour
    {

        public AudioMixer audioMixer;
        public Slider soundSlider;
        public Slider musicSlider;

		private const string soundName = "volume_sound";
		private const string musicName = "volume_music";

		protected void Awake()
        {
            if (soundSlider != null)
            {
                float value = 0f;
                // GetFloat returns false if the parameter is not exposed, and the slider then
                // keeps its own value. Setting the slider before adding the listener avoids
                // writing the value back to the mixer.
                if (audioMixer.GetFloat(soundName, out value))
                {
                    soundSlider.value = VolumeToSlider(value);
                }
                soundSlider.onValueChanged.AddListener(OnSoundSliderValueChanged);
            }
            if (musicSlider != null)
            {
                float value = 0f;
                if (audioMixer.GetFloat(musicName, out value))
                {
                    musicSlider.value = VolumeToSlider(value);
                }
                musicSlider.onValueChanged.AddListener(OnMusicSliderValueChanged);
            }
        }

        private void OnSoundSliderValueChanged(float value)
        {
            audioMixer.SetFloat(soundName, SliderToVolume(value));
        }

        private void OnMusicSliderValueChanged(float value)
        {
            audioMixer.SetFloat(musicName, SliderToVolume(value));
        }

        private float SliderToVolume(float slider)
        {
            // At 0, 10^2 = 100 gives -(90)/90*80 = -80 dB; at 1, 10 gives 0 dB; at 0.5, about 31.6
            // gives about -19.2 dB.
            return -(Mathf.Pow(10, 2 - slider) - 10) / 90f * 80;
        }

        private float VolumeToSlider(float volume)
        {
            // Exact inverse of SliderToVolume: -80 dB gives log10(100) = 2, so the slider value is
            // 0.
            return 2f - Mathf.Log10(-volume / 80 * 90f + 10);
        }

    }
}
