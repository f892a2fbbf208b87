// Stand-in for spine-unity (Spine.Unity): SkeletonGraphic, the Spine skeleton drawn as a UI graphic.
using UnityEngine.UI;

namespace Spine.Unity
{
    public class SkeletonGraphic : MaskableGraphic
    {
        public SkeletonDataAsset skeletonDataAsset;
        Skeleton m_Skeleton;
        AnimationState m_State;

        public Skeleton Skeleton { get { Initialize(false); return m_Skeleton; } }
        public AnimationState AnimationState { get { Initialize(false); return m_State; } }

        void Awake() => Initialize(false);

        public void Initialize(bool overwrite)
        {
            if (m_Skeleton != null && !overwrite) return;
            // Builds an empty skeleton even with no skeleton data; spine-unity then builds none.
            m_Skeleton = new Skeleton();
            m_State = new AnimationState();
        }
    }
}
