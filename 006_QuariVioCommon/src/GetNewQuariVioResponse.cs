/*
 * Deserialized reply; CertificateResponse holds the base64-encoded returned certificate
 * collection.
 */
namespace QuariVio.Common
{
    public class GetNewQuariVioResponse
    {
        public string CertificateResponse { get; set; }
    }
}
