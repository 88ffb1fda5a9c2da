using System;
using System.Collections;
using UnityEngine;

namespace ZenmeNia
{
    // A role's animation part: plays the clips of its animator controller (the asset Animator/<name>) with their voice,
    // blended in when cross-fading is on, reports each finished after its length (m_OnFinishAnimation; a looping clip
    // plays on), and with auto-switch on asks the scene's animation data for the next clip whenever one finishes.
    public class TallenorRoleAnimation : MonoBehaviour
    {
        public Action<CCAnimationData> m_OnFinishAnimation;

        private Animator m_Animator;
        private ISceneAnimationData m_SceneAnimData;
        private bool m_AutoSwitch;
        private bool m_CrossEnable = true;
        private float m_EndTime = float.PositiveInfinity;

        public CCAnimationData CurrAnimData { get; private set; }

        public ISceneAnimationData SceneAnimData
        {
            get { return m_SceneAnimData; }
        }

        public Animator animator
        {
            get
            {
                if (m_Animator == null)
                {
                    m_Animator = gameObject.GetOrAddComponent<Animator>();
                }
                return m_Animator;
            }
        }

        public void SetAnimatorController(string controllerName)
        {
            animator.runtimeAnimatorController = Resources.Load<RuntimeAnimatorController>("Animator/" + controllerName);
        }

        public void SetAnimationData(ISceneAnimationData sceneAnimData)
        {
            m_SceneAnimData = sceneAnimData;
        }

        // Turned on again after a clip ended while it was off, it goes on with the sequence at once.
        public void SetAutoSwithEnable(bool enable)
        {
            bool ended = !m_AutoSwitch && CurrAnimData != null && CurrAnimData.WrapMode != WrapMode.Loop && float.IsPositiveInfinity(m_EndTime);
            m_AutoSwitch = enable;
            if (enable && ended)
            {
                SwitchAnimation();
            }
        }

        // Plays the scene's next clip, if it has one.
        public void SwitchAnimation()
        {
            CCAnimationData next = m_SceneAnimData != null ? m_SceneAnimData.GetNextAnimData() : null;
            if (next != null)
            {
                Play(next);
            }
        }

        // Whether a clip fades in from the one playing.
        public void SetCrossEnable(bool enable)
        {
            m_CrossEnable = enable;
        }

        // Plays the controller's clip of that name, once.
        public void Play(string animName)
        {
            Play(new CCAnimationData(animName, string.Empty));
        }

        public void Play(CCAnimationData animData)
        {
            CurrAnimData = animData;
            if (m_CrossEnable)
            {
                animator.CrossFade(animData.AnimName, 0.2f);
            }
            else
            {
                animator.Play(animData.AnimName);
            }
            if (!string.IsNullOrEmpty(animData.Audio))
            {
                AudioSource.PlayClipAtPoint(Resources.Load<AudioClip>(animData.Audio), transform.position);
            }
            m_EndTime = animData.WrapMode == WrapMode.Loop ? float.PositiveInfinity : Time.time + GetAnimatinClipLength(animData);
        }

        // Plays the clip and ends when it has played.
        public IEnumerator StartPlay(CCAnimationData animData)
        {
            Play(animData);
            yield return new WaitForSeconds(GetAnimatinClipLength(animData));
        }

        // Stops playing: no clip is reported finished, none follows.
        public void Stop()
        {
            CurrAnimData = null;
            m_EndTime = float.PositiveInfinity;
        }

        // The clip's length in the controller; 0 for a clip it doesn't have.
        public float GetAnimatinClipLength(CCAnimationData animData)
        {
            return CCTool.GetAnimLength(animator.gameObject, animData.AnimName);
        }

        private void Update()
        {
            if (Time.time < m_EndTime - 1e-4f)
            {
                return;
            }
            m_EndTime = float.PositiveInfinity;
            if (m_OnFinishAnimation != null)
            {
                m_OnFinishAnimation(CurrAnimData);
            }
            if (m_AutoSwitch)
            {
                SwitchAnimation();
            }
        }
    }
}
