/*
 * Lists the languages, English and Spanish, with None as the zero value.
 */
namespace CasinoCardGame.Data
{
    public enum Language
    {
        None,
        English,
        Spanish,
    }
}
