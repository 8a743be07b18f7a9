/*
 * The table as a sequence of cells; the order they enumerate in gives them their cell_0, cell_1
 * keys when serialized.
 */
using System.Collections.Generic;

namespace CasinoCardGameServer.Serialization {
    public sealed class TableData {
        private readonly IEnumerable<CellData> cells = new List<CellData>();

        public TableData(IEnumerable<CellData> cells) {
            this.cells = cells;
        }

        public IEnumerable<CellData> Cells {
            get {
                return cells;
            }
        }
    }
}
