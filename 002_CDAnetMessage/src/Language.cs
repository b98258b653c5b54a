namespace CDAnetMessage
{
    /// <summary>
    /// Language for Response Messages
    /// E09.2E008 - V.02
    /// </summary>
    public enum Language
    {
        /// <summary>
        /// A space means no language given; A is also a defined code.
        /// </summary>
        Optional = ' ',
        English = 'E',
        Anglais = 'A',
        French = 'F'
    }
}
