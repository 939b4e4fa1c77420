using System.Collections.Generic;
using System.Linq;
using UnityEngine;

namespace VallezaFramework
{
    /// <summary>
    /// The scene's named objects, hidden ones too. What is shown or hidden under a process name is
    /// recorded, so that EntityReleaseProcess can undo it.
    /// </summary>
    public class EntityFrameComponent : MonoBehaviour
    {
        public static EntityFrameComponent Instance { get; private set; }

        private readonly Dictionary<string, List<(string name, bool isShow)>> processes = new Dictionary<string, List<(string, bool)>>();

        private void Awake()
        {
            Instance = this;
        }

        /// <summary>
        /// The component T on the object of that name (Transform for its transform).
        /// </summary>
        public T GetEntity<T>(string name)
        {
            var entity = FindEntity(name);
            return entity == null ? default : entity.GetComponent<T>();
        }

        public bool GetEntityState(string name)
        {
            var entity = FindEntity(name);
            return entity != null && entity.activeSelf;
        }

        public void DisplayEntity(bool isShow, params string[] names)
        {
            foreach (var name in names)
            {
                FindEntity(name)?.SetActive(isShow);
            }
        }

        public void DisplayEntity(string process, bool isShow, params string[] names)
        {
            DisplayEntity(isShow, names);
            if (!processes.TryGetValue(process, out var records))
            {
                processes[process] = records = new List<(string, bool)>();
            }
            records.AddRange(names.Select(name => (name, isShow)));
        }

        /// <summary>
        /// Undoes, newest first, what was shown or hidden under the process, and forgets the name.
        /// </summary>
        public void EntityReleaseProcess(string process)
        {
            if (!processes.Remove(process, out var records))
            {
                Debug.LogWarning("No entity process: " + process);
                return;
            }
            for (var i = records.Count - 1; i >= 0; i--)
            {
                DisplayEntity(!records[i].isShow, records[i].name);
            }
        }

        private static GameObject FindEntity(string name)
        {
            var entity = FindObjectsOfType<GameObject>(true).FirstOrDefault(o => o.name == name);
            if (entity == null)
            {
                Debug.LogWarning("No entity: " + name);
            }
            return entity;
        }
    }
}
