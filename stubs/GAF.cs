// Replacement of the GAF animation plug-in: a clip plays a placeholder sequence of 1 s and prints
// a line when it starts. With GAFWrapMode.Once it stops at the end and raises on_stop_play; with
// Loop it starts again. stop() while playing raises on_stop_play too.
using System;
using GAFInternal.Core;
using UnityEngine;

namespace GAFInternal.Core
{
    public interface IGAFMovieClip { }
    public enum GAFWrapMode { Once, Loop }
}

namespace GAF.Core
{
    public class GAFMovieClip : MonoBehaviour, IGAFMovieClip
    {
        public event Action<IGAFMovieClip> on_stop_play;
        string sequence = "Default";
        GAFWrapMode wrapMode = GAFWrapMode.Loop;
        bool playing;
        float start;

        public void play()
        {
            playing = true;
            start = Time.time;
            Debug.Log("gaf: play " + name + " " + sequence);
        }

        public void stop()
        {
            if (!playing) return;
            playing = false;
            on_stop_play?.Invoke(this);
        }

        public void setSequence(string sequenceName, bool playImmediately)
        {
            sequence = sequenceName;
            if (playImmediately) play();
        }

        public void setAnimationWrapMode(GAFWrapMode mode) { wrapMode = mode; }

        void Update()
        {
            if (!playing || Time.time - start < 1f) return;
            if (wrapMode == GAFWrapMode.Once) stop();
            else start = Time.time;
        }
    }
}
