/*
 * Lazily creates one shared factory that hands out loaders living under a scene object named
 * "_MonoLoaders". On construction it finds or creates that parent, resets its transform and
 * collects the loader components already beneath it. GetLoader returns a known loader or, when
 * none is tracked, builds a child object with a MonoLoader, tracks it, and forgets it once it
 * reports its destruction.
 */
using UnityEngine;
using System.Collections.Generic;
using System.Linq;
using UnityLibrary.Extensions;
using ValviLix.UnityTimers;

namespace UnityLibrary.Loaders {
    public sealed class LoadersFactory {
        const string MonoLoadersParentName = "_MonoLoaders";

        #region Singleton
        static LoadersFactory instance = null;
        public static LoadersFactory Instance {
            get {
                if (instance == null) {
                    instance = new LoadersFactory();
                }
                return instance;
            }
        }
        #endregion

        Transform monoLoadersParent;
        List<ILoader> loaders = new List<ILoader>();

        LoadersFactory() {
            CreateMonoParent();
        }

        /// <summary>
        /// Always returns the first tracked entry, so every caller shares one loader while any
        /// exists; a new one is built only when the list is empty.
        /// </summary>
        public ILoader GetLoader() {
            var loader = loaders.FirstOrDefault();
            if (loader == null) {
                loader = CreteMonoLoader();
            }
            return loader;
        }

        void CreateMonoParent() {
            if (monoLoadersParent == null) {
                GameObject go = GameObject.Find(MonoLoadersParentName);
                if (go == null) {
                    go = new GameObject(MonoLoadersParentName);
                }
                monoLoadersParent = go.transform;
                monoLoadersParent.ResetGlobal();
            }
            // The list is rebuilt from the loaders found under the parent, replacing whatever was
            // tracked before.
            loaders.Clear();
            loaders = monoLoadersParent.gameObject.GetGenericComponentsInChildren<ILoader>().ToList();
        }

        ILoader CreteMonoLoader() {
            if (monoLoadersParent == null) {
                CreateMonoParent();
            }
            if (monoLoadersParent != null) {
                // The name uses the parent's current child count, so with two children the new
                // object is Loader_2.
                var goName = string.Format("Loader_{0}", monoLoadersParent.childCount);
                GameObject go = new GameObject(goName);
                MonoLoader ml = go.AddComponent<MonoLoader>();
                ml.transform.parent = monoLoadersParent;
                ml.transform.ResetLocal();
                // Lets OnMonoLoaderDestroyed drop this loader from the list, so GetLoader stops
                // returning it.
                ml.Destroyed += OnMonoLoaderDestroyed;
                loaders.Add(ml);
                return ml;
            }
            Debug.LogWarning("LoadersFactory: failed to create loader due to null monoLoadersParent!");
            return null;
        }

        void OnMonoLoaderDestroyed(MonoLoader monoLoader) {
            if (monoLoader != null) {
                monoLoader.Destroyed -= OnMonoLoaderDestroyed;
                loaders.Remove(monoLoader);
            }
        }
    }
}
