/*
 * Runs a list of delayed actions set in the inspector. In Awake, each entry starts its own timer
 * to activate, deactivate or destroy its target, or to reload a scene.
 */
using System.Collections;
using UnityEngine;

using UnityEngine.SceneManagement;

namespace UnityStandardAssets.Utility
{
    public class TimedObjectActivator : MonoBehaviour {
        public enum Action {
            Activate,
            Deactivate,
            Destroy,
            ReloadLevel,
            Call
        }

        [System.Serializable]
        public class Entry {

            public GameObject target;
            public Action action;
            public float delay;
        }

        [System.Serializable]
        public class Entries {
            public Entry[] entries;
        }

        public Entries entries = new Entries();

        // Use this for initialization
        private void Awake () {
            // All delays count from Awake, not from the previous entry: entries of 1 and 3 seconds
            // fire 1 and 3 seconds after Awake, not 1 and 4.
            foreach (var entry in entries.entries) {
                switch (entry.action) {
                    case Action.Activate:
                        StartCoroutine(Activate(entry));
                        break;
                    case Action.Deactivate:
                        StartCoroutine(Deactivate(entry));
                        break;
                    case Action.Destroy:
                        // Uses the engine's delayed Destroy rather than a coroutine.
                        Destroy(entry.target, entry.delay);
                        break;
                    case Action.ReloadLevel:
                        StartCoroutine(ReloadLevel(entry));
                        break;
                }
            }
        }

        private IEnumerator Activate(Entry entry) {
            yield return new WaitForSeconds(entry.delay);
            entry.target.SetActive(true);
        }


        private IEnumerator Deactivate(Entry entry) {
            yield return new WaitForSeconds(entry.delay);
            entry.target.SetActive(false);
        }


        private IEnumerator ReloadLevel(Entry entry) {
            yield return new WaitForSeconds(entry.delay);
            // Loads, by name, the scene at index 0 among the currently loaded scenes; with a
            // single scene loaded, that is the active one.
            SceneManager.LoadScene (SceneManager.GetSceneAt (0).name);
        }
    }
}
