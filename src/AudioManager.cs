using System.Collections.Generic;
using UnityEngine;

namespace BugAcademy
{
    /// <summary>
    /// Holds the last instance to run Awake as current.
    /// </summary>
    public class AudioManager : MyMonoBehaviour
    {
        private static AudioManager _current = null;
        public static AudioManager current
        {
            get
            {
                if (_current == null)
                {
                    // A MonoBehaviour built with new would compare equal to null, so the fallback
                    // gets an object of its own.
                    _current = new GameObject("AudioManager").AddComponent<AudioManager>();
                }
                return _current;
            }
            set
            {
                _current = value;
            }
        }

        private class AudioItem
        {
            public AudioActiveObject audio;
            public bool played;
            public float time;
        }

        private List<AudioItem> items = new List<AudioItem>();

        private void Awake()
        {
            current = this;
        }
    }
}
