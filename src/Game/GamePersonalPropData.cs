/*
 * A plain data holder that adds prop settings to the base scene element data, using public
 * auto-properties with no validation.
 */
using UnityEngine;

namespace Game
{
	public class GamePersonalPropData : GamePersonalSceneElementData
	{
		/// <summary>
		/// Only forwards id and name to the base; every property here starts at its default (null,
		/// zero vector, false) until it is set.
		/// </summary>
		public GamePersonalPropData( GamePersonalSceneElementID id, string name ) : base( id, name ) { }
		public string BindBoneName
		{
			get;
			set;
		}
		public CCAnimationData RoleAnimData
		{
			get;
			set;
		}
		public ZenmeNia.TallenorDressItemHolder ItemHolder
		{
			get;
			set;
		}
		public string ShadowFollowTarget
		{
			get;
			set;
		}
		public Vector3 ShadowSize
		{
			get;
			set;
		}
		public bool HideInContest
		{
			get;
			set;
		}
	}
}
