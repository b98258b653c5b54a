using System;

namespace CDAnetMessage
{
    /// <summary>
    /// Thrown when an item is added to a repeating group that already holds as many items as its
    /// count field allows.
    /// </summary>
    public class MaximumLimitReachedException : Exception
    {
        public MaximumLimitReachedException(string message) : base(message)
        {
        }
    }
}
