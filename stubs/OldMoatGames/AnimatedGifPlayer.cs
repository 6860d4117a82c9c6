// Stand-in for the GIF player plug-in (OldMoatGames): it has no GIF to decode, so it records the
// file it was given and whether it plays.
using UnityEngine;

namespace OldMoatGames
{
    public class AnimatedGifPlayer : MonoBehaviour
    {
        public string FileName = "";
        public bool AutoPlay;
        public bool IsPlaying { get; private set; }
        public int Width => 0;
        public int Height => 0;

        public void Init() => IsPlaying = AutoPlay;
        public void Pause() => IsPlaying = false;
    }
}
