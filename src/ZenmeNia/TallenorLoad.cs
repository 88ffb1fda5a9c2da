using UnityEngine;

namespace ZenmeNia
{
    // Copies of prefabs, or new objects where the prefab isn't there.
    public static class TallenorLoad
    {
        // How a copy sits under its parent: Local keeps the prefab's local place, rotation and scale; Non resets them.
        public enum TransStayOption
        {
            Non,
            Local
        }

        public static GameObject InstantiateOrCreate(string path)
        {
            GameObject prefab = Resources.Load<GameObject>(path);
            return prefab != null ? Object.Instantiate(prefab) : new GameObject(path);
        }

        // A copy of the prefab under the parent (a new object of that name where the prefab isn't there).
        public static GameObject InstantiateOrCreate(string path, Transform parent, TransStayOption option)
        {
            GameObject copy = InstantiateOrCreate(path);
            SetParent(copy, parent, option);
            return copy;
        }

        public static T InstantiateOrCreate<T>(string path, Transform parent = null, TransStayOption option = TransStayOption.Local) where T : Component
        {
            return InstantiateOrCreateInChildren<T>(path, parent, option, false);
        }

        // A copy of the prefab under the parent, keeping the prefab's local place; null, said in the log, when the
        // prefab isn't there.
        public static GameObject Instantiate(string path, Transform parent)
        {
            GameObject prefab = Resources.Load<GameObject>(path);
            if (prefab == null)
            {
                Debug.LogError("TallenorLoad: no prefab " + path);
                return null;
            }
            return Object.Instantiate(prefab, parent);
        }

        public static T Instantiate<T>(string path, Transform parent) where T : Component
        {
            GameObject copy = Instantiate(path, parent);
            return copy == null ? null : copy.GetComponentInChildren<T>(true);
        }

        public static GameObject Instantiate(string path, Transform parent, TransStayOption option)
        {
            GameObject copy = Instantiate(path, parent);
            if (copy != null && option == TransStayOption.Non)
            {
                ResetLocal(copy.transform);
            }
            return copy;
        }

        public static T Instantiate<T>(string path, Transform parent, TransStayOption option) where T : Component
        {
            GameObject copy = Instantiate(path, parent, option);
            return copy == null ? null : copy.GetComponentInChildren<T>(true);
        }

        // A copy of the prefab object under the parent, and its T.
        public static T Instantiate<T>(GameObject prefab, Transform parent, TransStayOption option = TransStayOption.Local) where T : Component
        {
            GameObject copy = Object.Instantiate(prefab, parent);
            if (option == TransStayOption.Non)
            {
                ResetLocal(copy.transform);
            }
            return copy.GetComponent<T>();
        }

        public static void SetParent(Component target, Transform parent, TransStayOption option = TransStayOption.Local)
        {
            SetParent(target.gameObject, parent, option);
        }

        public static void SetParent(GameObject target, Transform parent, TransStayOption option = TransStayOption.Local)
        {
            target.transform.SetParent(parent, false);
            if (option == TransStayOption.Non)
            {
                ResetLocal(target.transform);
            }
        }

        private static void ResetLocal(Transform target)
        {
            target.localPosition = Vector3.zero;
            target.localRotation = Quaternion.identity;
            target.localScale = Vector3.one;
        }

        // The T on the component's object, added there when it has none.
        public static T GetOrAddComponent<T>(Component target) where T : Component
        {
            return target.gameObject.GetOrAddComponent<T>();
        }

        // The T in the copy or its children (inactive ones too when includeInactive); a new object with T when the
        // prefab isn't there.
        public static T InstantiateOrCreateInChildren<T>(string path, Transform parent, TransStayOption option, bool includeInactive) where T : Component
        {
            GameObject prefab = string.IsNullOrEmpty(path) ? null : Resources.Load<GameObject>(path);
            if (prefab == null)
            {
                GameObject created = new GameObject(string.IsNullOrEmpty(path) ? typeof(T).Name : path);
                created.transform.SetParent(parent, false);
                return created.AddComponent<T>();
            }
            GameObject copy = Object.Instantiate(prefab, parent);
            if (option == TransStayOption.Non)
            {
                ResetLocal(copy.transform);
            }
            return copy.GetComponentInChildren<T>(includeInactive);
        }
    }
}
