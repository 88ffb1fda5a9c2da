/*
 * Defines the shared clip entries for the advisor role: four static entries, each played once, and
 * a next-animation lookup. The entry list field is never filled here.
 */
using ZenmeNia;
using System.Collections.Generic;
using UnityEngine;

namespace Game
{
    public class AdviceAnimationData:ISceneAnimationData
    {
        public static CCAnimationData CA_STANDY = new CCAnimationData("standby", string.Empty, WrapMode.Once);
        public static CCAnimationData CA_YES = new CCAnimationData("praise1", string.Empty, WrapMode.Once);
        public static CCAnimationData CA_NO = new CCAnimationData("no2", string.Empty, WrapMode.Once);
        public static CCAnimationData CA_ADVICE = new CCAnimationData("suggest2", string.Empty, WrapMode.Once);
        private List<CCAnimationData> m_PoseData;

        /// <summary>
        /// Always returns the standby entry, whatever clip played before.
        /// </summary>
        public CCAnimationData GetNextAnimData()
        {
            return CA_STANDY;
        }
    }
}
