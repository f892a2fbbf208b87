// Stand-in for the Spine runtime (namespace Spine): Skeleton (skin, colour) and AnimationState (tracks of named animations); no bones or meshes.
using System;
using UnityEngine;

namespace Spine
{
    public class Skeleton
    {
        public float R = 1, G = 1, B = 1, A = 1;
        public Skin Skin { get; private set; }

        // No skeleton data here, so any skin name is taken.
        public void SetSkin(string skinName) => Skin = new Skin(skinName);
        // This skeleton has no bones or slots to put back into their setup pose.
        public void SetToSetupPose() { }
        public void SetSlotsToSetupPose() { }
        public void SetColor(Color color) { R = color.r; G = color.g; B = color.b; A = color.a; }
        public Color GetColor() => new Color(R, G, B, A);
    }

    public class Skin
    {
        public Skin(string name) { Name = name; }
        public string Name { get; }
    }

    public class Slot { }

    public class Animation
    {
        public Animation(string name) { Name = name; }
        public string Name { get; }
    }

    public class TrackEntry
    {
        public Animation Animation { get; internal set; }
    }

    public class AnimationState
    {
        public ExposedList<TrackEntry> Tracks { get; } = new ExposedList<TrackEntry>();

        public TrackEntry SetAnimation(int trackIndex, string animationName, bool loop)
        {
            var entry = new TrackEntry { Animation = new Animation(animationName) };
            Tracks.Set(trackIndex, entry);
            return entry;
        }

        public void ClearTracks() => Tracks.Clear();
    }

    // A list whose backing array is public (Items), starting at the runtime's default capacity of 4.
    public class ExposedList<T>
    {
        public T[] Items = new T[4];
        public int Count;

        internal void Set(int index, T item)
        {
            if (index >= Items.Length) Array.Resize(ref Items, Math.Max(index + 1, Items.Length * 2));
            Items[index] = item;
            Count = Math.Max(Count, index + 1);
        }

        public void Clear() { Array.Clear(Items, 0, Items.Length); Count = 0; }
    }
}
