// Stands in for the audio device and its clips and mixers: a played sound is not heard.
using Gameplay.Audio;

namespace Gameplay.Audio
{
    public enum GameSound
    {
        None
    }
}

namespace Common.Managers.Audio
{
    public class Sound
    {
        // The clip and mixer group are known by name only.
        public string clip;
        public string mixerGroup;

        public void Play()
        {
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
