using System;

namespace EvtaTro
{
    /// <summary>
    /// A cached session token; its lifetime starts when it is created.
    /// </summary>
    public class TokenWithExpiry
    {
        public DateTime Expiry { get; }
        public Guid Token { get; }

        public TokenWithExpiry(int lifetimeMinutes, Guid token)
        {
            Expiry = DateTime.UtcNow.AddMinutes(lifetimeMinutes);
            Token = token;
        }
    }
}
