// Stand-in for spine-unity (Spine.Unity): SkeletonAnimation, SkeletonDataAsset and the SpineEvent attribute.
using System;
using UnityEngine;

namespace Spine.Unity
{
    public class SkeletonDataAsset : ScriptableObject { }

    [AttributeUsage(AttributeTargets.Field)]
    public class SpineEvent : PropertyAttribute { }

    public class SkeletonAnimation : MonoBehaviour
    {
        public float timeScale = 1;
        public Spine.AnimationState state;
        Skeleton m_Skeleton;

        public Skeleton Skeleton { get { Initialize(false); return m_Skeleton; } }

        void Awake() => Initialize(false);

        public void Initialize(bool overwrite)
        {
            if (m_Skeleton != null && !overwrite) return;
            // Always builds an empty skeleton, where spine-unity builds none without skeleton
            // data.
            m_Skeleton = new Skeleton();
            state = new Spine.AnimationState();
        }
    }
}
