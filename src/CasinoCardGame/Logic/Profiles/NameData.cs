using UnityEngine;
using UnityLibrary.Extensions;

namespace CasinoCardGame.Logic.Profiles
{
    /// <summary>
    /// Name data class.
    /// </summary>
    public sealed class NameData
    {
        /// <summary>
        /// Just name.
        /// </summary>
        private readonly string name = "Unnamed";
        /// <summary>
        /// Sure name.
        /// </summary>
        private readonly string surename = "Unnamed";

        /// <summary>
        /// Initializes a new instance of the <see cref="CasinoCardGame.Logic.Profiles.NameData"/> class.
        /// </summary>
        public NameData()
        {

        }

        /// <summary>
        /// Initializes a new instance of the <see cref="CasinoCardGame.Logic.Profiles.NameData"/> class.
        /// </summary>
        /// <param name="name">Name.</param>
        /// <param name="surename">Surename.</param>
        public NameData(string name, string surename)
        {
            // Null arguments are stored as is, and FullName then shows an empty part.
            this.name = name;
            this.surename = surename;
        }

        /// <summary>
        /// Random names.
        /// </summary>
        private readonly static string[] RANDOM_NAMES = new string[] { "Nemo", "Quill", "Tobin" };
        /// <summary>
        /// Random sure names.
        /// </summary>
        private readonly static string[] RANDOM_SURENAMES = new string[] { "Brightwater", "Stonefield", "Ashgrove" };

        /// <summary>
        /// Gets the random name.
        /// </summary>
        /// <value>The random name.</value>
        public static NameData RandomName
        {
            get
            {
                // Name and surname are picked independently, so any of the nine pairings can
                // appear.
                return new NameData(RANDOM_NAMES.Random(), RANDOM_SURENAMES.Random());
            }
        }

        /// <summary>
        /// Gets the name.
        /// </summary>
        /// <value>The name.</value>
        public string Name
        {
            get
            {
                return this.name;
            }
        }

        /// <summary>
        /// Gets the surename.
        /// </summary>
        /// <value>The surename.</value>
        public string Surename
        {
            get
            {
                return this.surename;
            }
        }

        /// <summary>
        /// Gets the full name.
        /// </summary>
        /// <value>The full name.</value>
        public string FullName
        {
            get
            {
                // For example "Nemo Stonefield".
                return string.Format("{0} {1}", this.name, this.surename);
            }
        }

        public override string ToString()
        {
            return this.FullName;
        }
    }
}
