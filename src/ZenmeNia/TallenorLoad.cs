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

        public static T InstantiateOrCreate<T>(string path, Transform parent) where T : Component
        {
            return InstantiateOrCreateInChildren<T>(path, parent, TransStayOption.Local, false);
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
                copy.transform.localPosition = Vector3.zero;
                copy.transform.localRotation = Quaternion.identity;
                copy.transform.localScale = Vector3.one;
            }
            return copy.GetComponentInChildren<T>(includeInactive);
        }
    }
}
