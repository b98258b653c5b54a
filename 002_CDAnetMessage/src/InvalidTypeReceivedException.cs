using System;

namespace CDAnetMessage
{
    /// <summary>
    /// Thrown when a value set by field code is not of the exact type of the field's property.
    /// </summary>
    public class InvalidTypeReceivedException : Exception
    {
        public InvalidTypeReceivedException(string message) : base(message)
        {
        }
    }
}
