// Stands in for the audio device and its clips and mixers: a played sound is recorded, not heard.
using System.Collections.Generic;
using Gameplay.Audio;

namespace Gameplay.Audio
{
    public enum GameSound
    {
        None,
        Click,
        Popup
    }
}

namespace Common.Managers.Audio
{
    public class Sound
    {
        public static readonly List<string> played = new List<string>();

        // The clip and mixer group are known by name only.
        public string clip;
        public string mixerGroup;

        public void Play()
        {
            played.Add(clip + "@" + mixerGroup);
        }
    }

    public class ClipsManager : Manager
    {
        public override void Init()
        {
        }

        public string GetClipFor(GameSound sound)
        {
            return sound.ToString();
        }
    }

    public class MixersManager : Manager
    {
        public string uiMixerGroup = "UI";

        public override void Init()
        {
        }
    }
}
