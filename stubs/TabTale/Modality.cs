// Stand-in for the publisher's SDK (TabTale) modality manager: Add opens a modal's popup view from its view description
// (Resources/Popups/<path>) on a canvas of its own, kept over scene loads, and fires the handle's CloseCompleteEvent
// once that view has been destroyed. A masked view's mask covers what is under it from UI input.
using System;
using System.Collections.Generic;
using System.Linq;
using UnityEngine;

namespace TabTale
{
    public enum IModalMaskType
    {
        Masked,
        NonMasked
    }

    public interface IModalHandle
    {
        event Action<IModalHandle> CloseCompleteEvent;

        string PrefabPath { get; }
    }

    public class AppModalHandle : IModalHandle
    {
        public AppModalHandle(string prefabPath, IModalMaskType maskType)
        {
            PrefabPath = prefabPath;
            MaskType = maskType;
        }

        public event Action<IModalHandle> CloseCompleteEvent;

        public string PrefabPath { get; private set; }

        public IModalMaskType MaskType { get; private set; }

        internal void RaiseCloseComplete()
        {
            CloseCompleteEvent?.Invoke(this);
        }
    }

    public interface IModalityManager
    {
        IModalHandle Add(IModalHandle handle, bool showImmediately, bool queue);

        // Closes every open modal view.
        void CloseAllModals();
    }

    public class ModalityManager : IModalityManager
    {
        private ModalCanvas m_Canvas;

        public IModalHandle Add(IModalHandle handle, bool showImmediately, bool queue)
        {
            GameObject prefab = Resources.Load<GameObject>("Popups/" + handle.PrefabPath);
            if (prefab == null)
            {
                Debug.LogError("Modal view not found: " + handle.PrefabPath);
                return handle;
            }
            if (m_Canvas == null)
            {
                GameObject canvas = new GameObject("ModalCanvas", typeof(Canvas));
                UnityEngine.Object.DontDestroyOnLoad(canvas);
                m_Canvas = canvas.AddComponent<ModalCanvas>();
                EngineHost.CoveredBy = target => m_Canvas != null ? m_Canvas.CoveredBy(target) : null;
            }
            GameObject view = UnityEngine.Object.Instantiate(prefab, m_Canvas.transform);
            view.name = prefab.name;
            m_Canvas.m_Open.Add(new KeyValuePair<GameObject, IModalHandle>(view, handle));
            return handle;
        }

        public void CloseAllModals()
        {
            if (m_Canvas != null)
            {
                m_Canvas.m_Open.ForEach(open => UnityEngine.Object.Destroy(open.Key));
            }
        }
    }

    // Watches the open modal views and reports each one closed once it is gone.
    public class ModalCanvas : MonoBehaviour
    {
        internal readonly List<KeyValuePair<GameObject, IModalHandle>> m_Open = new List<KeyValuePair<GameObject, IModalHandle>>();

        // The topmost open masked view, whose mask covers the screen, unless the target is in it or in a view opened
        // after it; null when nothing covers the target.
        internal GameObject CoveredBy(GameObject target)
        {
            for (int i = m_Open.Count - 1; i >= 0; i--)
            {
                GameObject view = m_Open[i].Key;
                if (view != null && view.GetComponentsInChildren<Transform>(true).Contains(target.transform))
                {
                    return null;
                }
                if (view != null && (m_Open[i].Value as AppModalHandle)?.MaskType == IModalMaskType.Masked)
                {
                    return view;
                }
            }
            return null;
        }

        private void Update()
        {
            foreach (var open in m_Open.ToArray())
            {
                if (open.Key == null)
                {
                    m_Open.Remove(open);
                    (open.Value as AppModalHandle)?.RaiseCloseComplete();
                }
            }
        }
    }
}
