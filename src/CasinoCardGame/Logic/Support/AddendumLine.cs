using System.Collections.Generic;

namespace CasinoCardGame.Logic.Support
{
    /// <summary>
    /// One way to write a number as a sum: its addends, largest first.
    /// </summary>
    public sealed class AddendumLine
    {
        private readonly List<int> addendums;

        public AddendumLine(List<int> addendums)
        {
            this.addendums = addendums;
        }

        /// <summary>
        /// The addends of the line.
        /// </summary>
        public IEnumerable<int> Addendums
        {
            get { return addendums; }
        }
    }
}
