namespace CDAnetMessage
{
    /// <summary>
    /// D5.2D005 - V.04
    /// </summary>
    public enum Gender
    {
        /// <summary>
        /// The values are the single characters sent on the wire; undefined is a space.
        /// </summary>
        Undefined = ' ',
        Male = 'M',
        Female = 'F'
    }
}
