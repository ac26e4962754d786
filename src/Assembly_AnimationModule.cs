using UnityEngine;

namespace _UnityEngine
{
    /// <summary>
    /// Reaches the Animation component of the engine's animation module.
    /// </summary>
    public static class Assembly_AnimationModule
    {
        /// <summary>
        /// The Animation in obj or its children.
        /// </summary>
        public static AnimationRef GetAnimation(GameObject obj)
        {
            return new AnimationRef(obj.GetComponentInChildren<Animation>());
        }
    }

    /// <summary>
    /// An Animation; each clip method acts on the state of that clip's name.
    /// </summary>
    public class AnimationRef
    {
        private readonly Animation animation;

        public AnimationRef(Animation animation)
        {
            this.animation = animation;
        }

        public void Play(string clip)
        {
            animation.Play(clip);
        }

        public void Stop()
        {
            animation.Stop();
        }

        public void CrossFade(string clip)
        {
            animation.CrossFade(clip);
        }

        public void SetClipSpeed(string clip, float value)
        {
            animation[clip].speed = value;
        }

        public void SetClipWrap(string clip, int value)
        {
            animation[clip].wrapMode = (WrapMode)value;
        }

        public void SetClipWeight(string clip, float value)
        {
            animation[clip].weight = value;
        }

        public void SetClipName(string clip, string value)
        {
            animation[clip].name = value;
        }
    }
}
