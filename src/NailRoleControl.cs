/*
 * Sets up the current character for the nail scene: attaches a hand model to the character's
 * skeleton, wraps the character in a NailRoleEntity kept in the static m_CurRole, and poses it to
 * play the hand animation. The entity's nail control builds its mesh colliders once that animation
 * finishes. Clear undoes the changes ShowNail makes and must come after it, because it needs body
 * and the animation handler that ShowNail sets.
 */
using UnityEngine;
using ZenmeNia;
using System.Collections.Generic;
using Game;

public class NailRoleControl : TabTale.GameView
{
    /// <summary>
    /// Static, so every NailRoleControl and any other reader share the same role.
    /// </summary>
    public static NailRoleEntity m_CurRole;
    [Inject]
    public ZenmeNia.TallenorRoleControl roleControl
    {
        get;
        set;
    }
    [Inject]
    public GameGlobalData gameGlobalData
    {
        get;
        set;
    }
    [SerializeField]
    private Transform m_BraceletsColliderRoot = null;
    GameObject hand = null;
    GameObject body = null;

    public NailRoleEntity Role
    {
        get { return m_CurRole; }
    }
    public void InitRole()
    {
        TallenorRoleEntity character = roleControl.CurRole;
        character.gameObject.SetActive(true);
        hand = TallenorLoad.Instantiate("hand_001", character.transform, TallenorLoad.TransStayOption.Non);
        SkinnedMeshRenderer handRenderer = hand.GetComponentInChildren<SkinnedMeshRenderer>();

        // Every transform under the character, searched by name for each hand bone.
        Transform[] bones = character.GetComponentsInChildren<Transform>();
        
        List<Transform> boundBones = new List< Transform>();
        // Matches bones by name; a hand bone with no match keeps its own entry, so later entries
        // stay at the indexes the bone weights use.
        for (int i = 0; i < handRenderer.bones.Length; i++)
        {
            // The count taken before the search shows whether a match was added.
            int count = boundBones.Count;
            for (int j = 0; j < bones.Length; j++)
            {
                if (handRenderer.bones[i] != null && bones[j] != null)
                {
                    if (handRenderer.bones[i].name != bones[j].name) continue;
                    boundBones.Add(bones[j]);
                    break;
                }
            }
            if (boundBones.Count == count)
            {
                boundBones.Add(handRenderer.bones[i]);
            }
        }

        // The new array has the original length, with one entry per original bone slot.
        handRenderer.bones = boundBones.ToArray();

        NailRoleEntity entity = new NailRoleEntity();
        entity.Init(character, m_BraceletsColliderRoot);
        entity.role.transform.localEulerAngles = new Vector3(0, 180, 0);
        m_CurRole = entity;
        // ShowNail runs right away, so InitRole leaves the role posed and the body hidden.
        ShowNail();
    }
    public void SetSelectRole(NailRoleEntity role)
    {
        
        m_CurRole = role;
        
    }
    public void Clear()
    {
        m_CurRole.Clear();
        m_CurRole.role.Animation.m_OnFinishAnimation -= OnAnimationFinish;
        body.SetActive(true);
        m_CurRole.role.transform.localPosition = Vector3.zero;
        Destroy(hand);
    }

    public void ShowNail()
    {
        m_CurRole.role.Animation.SetAnimatorController("nailsalon_animator");
        m_CurRole.role.Animation.SetAutoSwithEnable(false);
        m_CurRole.SetDressActive(false);
        m_CurRole.role.transform.parent.localEulerAngles = new Vector3(0, 0, 0);
        m_CurRole.role.transform.parent.localPosition = new Vector3(0, 0, 0);
        m_CurRole.role.transform.localEulerAngles = new Vector3(0, 0, 0);
        m_CurRole.role.transform.localPosition = new Vector3( -0.045f, -1.006f, -0.092f);
        m_CurRole.role.Animation.SetCrossEnable(false);
        m_CurRole.role.Animation.Play("hand_02");
        
        // Clear removes this handler; each ShowNail without a Clear in between adds another.
        m_CurRole.role.Animation.m_OnFinishAnimation += OnAnimationFinish;
        // The scene object named body stays hidden while the hand is shown, and Clear reactivates
        // it.
        body = GameObject.Find("body").gameObject;
        body.SetActive(false);
        
    }
    void OnAnimationFinish(CCAnimationData data)
    {
        m_CurRole.NailControl.InitMeshCollider();
    } 
}
