// Stand-in for the Unity engine (UnityEngine): textures, renderers and the Animator with its controller. There is no
// GPU and no rig here: a render texture holds its size, a renderer is a blank placeholder for a model's mesh, and an
// Animator keeps the state it was last told to play; a controller is an asset description listing its clips.
using System;

namespace UnityEngine
{
    public enum WrapMode
    {
        Default = 0,
        Once = 1,
        Loop = 2
    }

    public class Texture : Object
    {
        public int width;
        public int height;
    }

    public class RenderTexture : Texture
    {
        public int depth;
        public int antiAliasing = 1;

        private RenderTexture()
        {
        }

        public RenderTexture(int width, int height, int depth)
        {
            this.width = width;
            this.height = height;
            this.depth = depth;
        }

        // No GPU here: there is nothing to create or free.
        public bool Create()
        {
            return true;
        }

        public void Release()
        {
        }
    }

    public class Material : Object
    {
    }

    public class Renderer : Component
    {
        public Material[] materials = new Material[0];
    }

    public class SkinnedMeshRenderer : Renderer
    {
    }

    public class RuntimeAnimatorController : Object
    {
        public AnimationClip[] animationClips = new AnimationClip[0];
    }

    // The rig the animator drives; there is none here.
    public class Avatar : Object
    {
    }

    public class Animator : Behaviour
    {
        public RuntimeAnimatorController runtimeAnimatorController;
        public Avatar avatar;

        [NonSerialized] private string m_State;

        public void Play(string stateName)
        {
            m_State = stateName;
        }

        // No blending here: the state is taken at once.
        public void CrossFade(string stateName, float transitionDuration)
        {
            m_State = stateName;
        }
    }
}
