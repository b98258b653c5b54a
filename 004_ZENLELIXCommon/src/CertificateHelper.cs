/*
 * Turns an X509Certificate2 into a CertificateDetail. For each subject field, GetCertFieldDetail
 * supplies the text that marks its segment and the length of that prefix. GetFieldValue then finds
 * the first comma-separated subject segment containing that marker and returns the text after the
 * prefix. Once all fields are read, PartyIssuer and SiteIssuer are each split at their last dot to
 * give ProviderNumber and OfficeNumber. Serial number, thumbprint and expiry are copied from the
 * certificate unchanged.
 */
using System;
using System.Linq;
using System.Security.Cryptography.X509Certificates;

namespace ZENLELIX.Common
{
    public static class CertificateHelper
    {
        /// <summary>
        /// Each member needs a case in GetCertFieldDetail. A member without one makes
        /// GetCertificateDetails throw NotImplementedException.
        /// </summary>
        private enum CertSubjectFields
        {
            Name,
            Email,
            Issuer,
            PartyType,
            PartyIssuer,
            SiteIssuer,
            AdditionalPartyId
        }

        /// <summary>
        /// StartingIndex equals the length of LineIdentifier, so Substring removes exactly the
        /// prefix.
        /// </summary>
        private class CertFieldDetail
        {
            public string LineIdentifier { get; set; }
            public int StartingIndex { get; set; }
        }

        /// <summary>
        /// A field whose marker is absent, or whose segment cannot be cut, comes back null instead
        /// of throwing.
        /// </summary>
        public static CertificateDetail GetCertificateDetails(X509Certificate2 certificate)
        {
            var certificateDetail = new CertificateDetail
            {
                Name = GetFieldValue(certificate, GetCertFieldDetail(CertSubjectFields.Name)),
                Email = GetFieldValue(certificate, GetCertFieldDetail(CertSubjectFields.Email)),
                Issuer = GetFieldValue(certificate, GetCertFieldDetail(CertSubjectFields.Issuer)),
                PartyType = GetFieldValue(certificate, GetCertFieldDetail(CertSubjectFields.PartyType)),
                PartyIssuer = GetFieldValue(certificate, GetCertFieldDetail(CertSubjectFields.PartyIssuer)),
                SiteIssuer = GetFieldValue(certificate, GetCertFieldDetail(CertSubjectFields.SiteIssuer)),
                AdditionalPartyId = GetFieldValue(certificate, GetCertFieldDetail(CertSubjectFields.AdditionalPartyId)),
                SerialNumber = certificate.SerialNumber,
                Signature = certificate.Thumbprint,
                Expiry = certificate.NotAfter
            };

            if (!string.IsNullOrWhiteSpace(certificateDetail.PartyIssuer))
            {
                // split the PartyIssuer to PartyIssuer and ProviderNumber by last "." symbol
                var partyIssuerLastIndex = certificateDetail.PartyIssuer.LastIndexOf(".", StringComparison.Ordinal);
                // With no "." present LastIndexOf gives -1 and the value is left unsplit.
                if (partyIssuerLastIndex >= 0)
                {
                    // A PartyIssuer of "1.2.3" gives ProviderNumber "3" and PartyIssuer "1.2". A
                    // trailing dot leaves ProviderNumber empty.
                    certificateDetail.ProviderNumber = certificateDetail.PartyIssuer.Substring(partyIssuerLastIndex + 1);
                    certificateDetail.PartyIssuer = certificateDetail.PartyIssuer.Substring(0, partyIssuerLastIndex);
                }
            }

            if (!string.IsNullOrWhiteSpace(certificateDetail.SiteIssuer))
            {
                // split the SiteIssuer to SiteIssuer and OfficeNumber by last "." symbol
                var siteIssuerLastIndex =
                    certificateDetail.SiteIssuer.LastIndexOf(".", StringComparison.Ordinal);
                // Same rule as PartyIssuer: a value with no "." is left unsplit. For
                // "A.B.42" OfficeNumber is "42" and SiteIssuer "A.B".
                if (siteIssuerLastIndex >= 0)
                {
                    certificateDetail.OfficeNumber = certificateDetail.SiteIssuer.Substring(siteIssuerLastIndex + 1);
                    certificateDetail.SiteIssuer = certificateDetail.SiteIssuer.Substring(0, siteIssuerLastIndex);
                }
            }

            return certificateDetail;
        }


        /// <summary>
        /// The marker is searched in an upper-cased copy of each segment and may appear anywhere in
        /// it. The offset, however, is counted from the start of the trimmed original segment. For
        /// example, " CN=Example Host" trims to "CN=Example Host", and offset 3 gives "Example
        /// Host". No match returns null through the null-conditional chain. Any exception, such as
        /// a segment shorter than the offset, also returns null.
        /// </summary>
        private static string GetFieldValue(this X509Certificate2 certificate, CertFieldDetail certFieldDetail)
        {
            try
            {
                // Splitting on every comma means a field value ends at its first comma. The space
                // that follows each comma is trimmed before the offset is applied.
                return certificate.Subject.Split(new[] { ',' }, StringSplitOptions.RemoveEmptyEntries)
                    .FirstOrDefault(s => s.ToUpper().IndexOf(certFieldDetail.LineIdentifier, StringComparison.Ordinal) >
                                         -1)?.Trim().Substring(certFieldDetail.StartingIndex)?.Trim();
            }
            catch (Exception)
            {
                return null;
            }
        }

        private static CertFieldDetail GetCertFieldDetail(CertSubjectFields field)
        {
            // The four "OU=" markers differ in the text after "OU=ID", so each organizational-unit
            // segment maps to one field.
            switch (field)
            {
                case CertSubjectFields.Name:
                    return new CertFieldDetail { LineIdentifier = "CN=", StartingIndex = 3 };
                case CertSubjectFields.Email:
                    return new CertFieldDetail { LineIdentifier = "E=", StartingIndex = 2 };
                case CertSubjectFields.Issuer:
                    return new CertFieldDetail { LineIdentifier = "O=", StartingIndex = 2 };
                case CertSubjectFields.PartyType:
                    return new CertFieldDetail { LineIdentifier = "OU=ID TYPE OID - ", StartingIndex = 17 };
                case CertSubjectFields.PartyIssuer:
                    return new CertFieldDetail { LineIdentifier = "OU=ID OID - ", StartingIndex = 12 };
                case CertSubjectFields.SiteIssuer:
                    return new CertFieldDetail { LineIdentifier = "OU=ID SITE OID - ", StartingIndex = 17 };
                case CertSubjectFields.AdditionalPartyId:
                    return new CertFieldDetail { LineIdentifier = "OU=ID INDIVID OID - ", StartingIndex = 20 };
                default:
                    // Reached only for an enum value with no case above.
                    throw new NotImplementedException(
                        $"Field Type: {field} is not implemented to be read from certificate subject");
            }
        }
    }
}
