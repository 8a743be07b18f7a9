/*
 * Does the same prefab-to-grid spawning as the target variant, but builds on the plain BaseViewer
 * with no target type. Awake checks both serialized references, and CreateViewers fills the grid.
 */
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.UI;
using UnityLibrary.Extensions;
using ValviLix.UnityTimers;
using UnityLibrary.View;

namespace CasinoCardGame.View.Gui {

    public abstract class BaseGuiViewerWithViewers<TViewerPrefab> : BaseViewer 
            where TViewerPrefab : MonoBehaviour {

        [SerializeField]
        TViewerPrefab viewerPrefab;

        [SerializeField]
        GridLayoutGroup grid;

        protected readonly List<TViewerPrefab> viewers = new List<TViewerPrefab>();

        protected BaseGuiViewerWithViewers() : base() {
        }

        protected override void Awake() {
            base.Awake();
            this.Check("cueViewerPrefab", viewerPrefab != null);
            this.Check("grid", grid != null);
        }

        protected void CreateViewers(int count) {
            if (count <= 0 || viewerPrefab == null) {
                return;
            }
            for (int i = 0; i < count; i++) {
                // Each copy is reparented to the grid and then given ResetLocal, since SetParent
                // keeps the world transform by default and the grid lays out only its direct
                // children.
                TViewerPrefab viewer = Instantiate(viewerPrefab);
                viewer.transform.SetParent(grid.transform);
                viewer.transform.ResetLocal();
                viewers.Add(viewer);
            }
        }
    }
}
