using System.Collections.Generic;

namespace CasinoCardGame.Logic.Support
{
    /// <summary>
    /// The addendum lines found for one number, in the order they were added.
    /// </summary>
    public sealed class AddendumMatrix
    {
        private readonly List<AddendumLine> lines = new List<AddendumLine>();

        /// <summary>
        /// The lines added so far.
        /// </summary>
        public IEnumerable<AddendumLine> Lines
        {
            get { return lines; }
        }

        public void AddLine(AddendumLine line)
        {
            lines.Add(line);
        }
    }
}
