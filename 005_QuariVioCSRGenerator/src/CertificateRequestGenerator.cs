/*
 * Creates a 2048-bit RSA key through the Windows certificate enrollment COM objects, hands it to
 * the caller as an RSACryptoServiceProvider, and returns a Base64 PKCS#10 request built from the
 * same key. The COM classes are created by ProgID in a fixed chain: the private key first, then a
 * request initialized from that key, then an enrollment object wrapping the request. A lookup or
 * interface failure at any link throws before the later links run.
 */
using CERTENROLLLib;
using System;
using System.Security.Cryptography;

namespace QuariVio.CSRGenerator
{
    /// <summary>
    /// This is the generator class that creates the <see cref="RSACryptoServiceProvider"/>
    /// and CSR <see cref="string"/> when requested.
    /// </summary>
    public class CertificateRequestGenerator : ICertificateRequestGenerator
    {
        /// <summary>
        /// Creates a <see cref="RSACryptoServiceProvider"/> private key and a CSR with
        /// the public key.
        /// </summary>
        /// <param name="privateKey">The reference to the <see cref="RSACryptoServiceProvider"/>.</param>
        /// <returns>The generated text-based CSR.</returns>
        public string GenerateCertificateRequest(out RSACryptoServiceProvider privateKey)
        {
            string progId = "X509Enrollment.CX509PrivateKey";
            // GetTypeFromProgID returns null when the ProgID is not registered, which the next
            // check turns into an exception.
            Type privateKeyType = Type.GetTypeFromProgID(progId);
            IX509PrivateKey objPk;
            if (privateKeyType is null)
                throw new Exception(progId + " is not available on your system: 0x80040154 (REGDB_E_CLASSNOTREG)");
            // The as cast yields null when the created object does not implement the interface.
            objPk = Activator.CreateInstance(privateKeyType) as IX509PrivateKey;
            if (objPk is null)
                throw new Exception("Your certlib does not know an implementation of " + progId + " (in HKLM:\\SOFTWARE\\Classes\\Interface\\)!");
            // A new GUID as container name keeps each call's key apart from keys created by
            // earlier calls.
            objPk.ContainerName = Guid.NewGuid().ToString();
            objPk.Length = 2048;
            objPk.KeySpec = X509KeySpec.XCN_AT_KEYEXCHANGE;
            objPk.MachineContext = false;
            // Plaintext export is what allows the PRIVATEBLOB export further down.
            objPk.ExportPolicy = X509PrivateKeyExportFlags.XCN_NCRYPT_ALLOW_PLAINTEXT_EXPORT_FLAG;
            // MachineContext is false, so the key is persisted in the current user's store, where
            // the CspParameters below look for it.
            objPk.Create();

            // KeyNumber 1 matches XCN_AT_KEYEXCHANGE, and UseExistingKey makes the provider open
            // that container instead of generating a new key.
            CspParameters cspParameters = new CspParameters()
            {
                KeyContainerName = objPk.ContainerName,
                KeyNumber = 1, // AT_KEYEXCHANGE
                Flags = CspProviderFlags.UseExistingKey
            };

            privateKey = new RSACryptoServiceProvider(cspParameters);

            // The exported blob arrives as Base64 text and is decoded to the raw bytes that
            // ImportCspBlob expects.
            byte[] exportKey = Convert.FromBase64String(objPk.Export("PRIVATEBLOB", EncodingType.XCN_CRYPT_STRING_BASE64));
            privateKey.ImportCspBlob(exportKey);

            //Let's create CSR
            progId = "X509Enrollment.CX509CertificateRequestPkcs10";
            var pkcs10Type = Type.GetTypeFromProgID(progId);
            if (pkcs10Type is null)
                throw new Exception(progId + " is not available on your system: 0x80040154 (REGDB_E_CLASSNOTREG)");
            var objCertReq = Activator.CreateInstance(pkcs10Type) as IX509CertificateRequestPkcs10;
            if (objCertReq is null)
                throw new Exception("Your certlib does not know an implementation of " + progId + " (in HKLM:\\SOFTWARE\\Classes\\Interface\\)!");

            // ContextUser matches the user-level key, and the request takes its public key from
            // objPk.
            objCertReq.InitializeFromPrivateKey(X509CertificateEnrollmentContext.ContextUser, objPk, null);

            progId = "X509Enrollment.CX509Enrollment";
            var enrollmentType = Type.GetTypeFromProgID(progId);
            if (enrollmentType is null)
                throw new Exception(progId + " is not available on your system: 0x80040154 (REGDB_E_CLASSNOTREG)");
            var objEnroll = Activator.CreateInstance(enrollmentType) as IX509Enrollment;
            if (objEnroll is null)
                throw new Exception("Your certlib does not know an implementation of " + progId + " (in HKLM:\\SOFTWARE\\Classes\\Interface\\)!");
            objEnroll.InitializeFromRequest(objCertReq);

            // The CSR comes back as Base64 text, and privateKey has already been assigned by this
            // point.
            return objEnroll.CreateRequest(EncodingType.XCN_CRYPT_STRING_BASE64);
        }
    }
}
