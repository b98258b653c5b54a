using System;

namespace CDAnetMessage
{
    /// <summary>
    /// Thrown when the default value given for a field is not of the exact type of the field's property.
    /// </summary>
    public class InvalidDefaultValueReceivedException : Exception
    {
        public InvalidDefaultValueReceivedException(string message) : base(message)
        {
        }
    }
}
