/*
 * Abstract base for a target viewer that spawns child viewers from a prefab into a UI grid. Awake
 * passes both serialized references to Check. Subclasses call CreateViewers to instantiate copies
 * under the grid, whose GridLayoutGroup arranges them, and each copy is tracked in viewers.
 */
using System.Collections.Generic;
using CasinoCardGame.Logic.Support;
using UnityEngine;
using UnityEngine.UI;
using UnityLibrary.Extensions;
using ValviLix.UnityTimers;
using UnityLibrary.View;

namespace CasinoCardGame.View.Gui {

    public abstract class BaseGuiTargetViewerWithViewers<TTarget, TViewerPrefab> : BaseTargetViewer<TTarget>
            where TTarget : class
            where TViewerPrefab : MonoBehaviour {

        [SerializeField]
        TViewerPrefab viewerPrefab;

        [SerializeField]
        GridLayoutGroup grid;

        protected readonly List<TViewerPrefab> viewers = new List<TViewerPrefab>();

        protected BaseGuiTargetViewerWithViewers() : base() {
        }

        protected override void Awake() {
            base.Awake();
            this.Check("cueViewerPrefab", viewerPrefab != null);
            this.Check("grid", grid != null);
        }

        /// <summary>
        /// Appends to viewers without clearing it, so two calls with 3 leave 6 children. A count of
        /// zero or less, or no prefab, adds nothing.
        /// </summary>
        protected void CreateViewers(int count) {
            if (count <= 0 || viewerPrefab == null) {
                return;
            }
            for (int i = 0; i < count; i++) {
                TViewerPrefab viewer = Instantiate(viewerPrefab);
                viewer.transform.SetParent(grid.transform);
                viewer.transform.ResetLocal();
                viewers.Add(viewer);
            }
        }
    }
}
