// Stand-in for the Unity engine (not Unity itself): animation, audio and UI components that only hold their values.
// Nothing is drawn or heard; an AudioSource records what it plays.
using System.Collections.Generic;

namespace UnityEngine
{
    public class Sprite : Object { }

    public class AudioClip : Object { }

    public class Animator : Behaviour
    {
        private readonly Dictionary<string, bool> bools = new Dictionary<string, bool>();

        public void SetBool(string name, bool value) { bools[name] = value; }
        public bool GetBool(string name) { return bools.TryGetValue(name, out bool value) && value; }
    }

    public class AudioSource : Behaviour
    {
        public bool loop;
        public AudioClip clip;
        public readonly List<string> played = new List<string>();

        public bool isPlaying { get; private set; }

        public void PlayDelayed(float delay)
        {
            isPlaying = true;
            played.Add(clip.name);
        }
        public void Stop() { isPlaying = false; }
        public void PlayOneShot(AudioClip oneShot) { played.Add(oneShot.name); }
    }
}

namespace UnityEngine.UI
{
    public class Text : MonoBehaviour
    {
        public string text = string.Empty;
    }

    public class Image : MonoBehaviour
    {
        public Color color = Color.white;
        public float fillAmount = 1f;
        public Sprite sprite;
    }

    public class Toggle : MonoBehaviour
    {
        public bool isOn;
    }
}
