/*
 * Shows one item viewer per shop record. Show first asks the base to create enough viewers for the
 * record count. It then hands each viewer the record at its index.
 */
using System.Linq;
using CasinoCardGame.Data.Records;
using CasinoCardGame.View.Gui.Viewers;

namespace CasinoCardGame.View.Gui.Windows
{
    public sealed class ShopWindow : BaseGuiTargetViewerWithViewers<System.Collections.Generic.IEnumerable<ShopRecord>, ShopItemViewer>
    {
        public override void Show(System.Collections.Generic.IEnumerable<ShopRecord> target)
        {
            base.Show(target);
            if (Target == null)
            {
                return;
            }

            // The requested count is records minus existing viewers and can be negative when
            // viewers are already plentiful.
            CreateViewers(Target.Count() - viewers.Count);

            for (var i = 0; i < viewers.Count; i++)
            {
                // Viewers beyond the last record receive default(ShopRecord) from
                // ElementAtOrDefault.
                viewers[i].Show(Target.ElementAtOrDefault(i));
            }
        }
    }
}
