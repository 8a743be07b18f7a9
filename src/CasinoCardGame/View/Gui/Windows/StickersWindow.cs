/*
 * Shows one sticker viewer per record of the stickers table. The parameterless Show fetches that
 * table from the runtime database and routes it into the typed Show. The typed Show grows the
 * viewer list and hands each viewer the record at its index.
 */
using System.Linq;
using CasinoCardGame.Data.Records;
using CasinoCardGame.Data.Tables;
using CasinoCardGame.View.Gui.Viewers;
using ValviLix.UnityDatabase;

namespace CasinoCardGame.View.Gui.Windows
{
    public sealed class StickersWindow : BaseGuiTargetViewerWithViewers<StickersTable, StickerViewer>
    {
        public void Show()
        {
            Show(UDB.RuntimeInstance.GetTableDirectly<StickersTable>());
        }

        public override void Show(StickersTable target)
        {
            base.Show(target);
            if (Target == null)
            {
                return;
            }

            // The difference is negative when there are more viewers than records, for example 5
            // viewers and 3 records gives -2.
            CreateViewers(Target.Records.Count() - viewers.Count);

            for (var i = 0; i < viewers.Count; i++)
            {
                // Viewers past the record count get the default value from ElementAtOrDefault.
                viewers[i].Show(Target.Records.ElementAtOrDefault(i));
            }
        }
    }
}
