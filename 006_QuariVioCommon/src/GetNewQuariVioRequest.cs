/*
 * Body serialized to JSON and posted to request a newly signed certificate.
 */
using System;

namespace QuariVio.Common
{
    public class GetNewQuariVioRequest
    {
        public Guid InstallationId { get; set; }
        public String AccessCode { get; set; }
        public String CertificateRequest { get; set; }
    }
}
