using System.Security.Cryptography;

namespace QuariVio.CSRGenerator
{
    /// <summary>
    /// The interface of the generator class that creates the <see cref="RSACryptoServiceProvider"/>
    /// and CSR <see cref="string"/> when requested.
    /// </summary>
    public interface ICertificateRequestGenerator
    {
        /// <summary>
        /// Creates a <see cref="RSACryptoServiceProvider"/> private key and a CSR with
        /// the public key.
        /// </summary>
        /// <param name="privateKey">The reference to the <see cref="RSACryptoServiceProvider"/>.</param>
        /// <returns>The generated text-based CSR.</returns>
        string GenerateCertificateRequest(out RSACryptoServiceProvider privateKey);
    }
}
