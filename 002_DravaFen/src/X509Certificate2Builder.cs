using System;
using System.Security.Cryptography;
using System.Security.Cryptography.X509Certificates;

namespace DravaFen {
    /// <summary>
    /// Holds the inputs for building a self-signed or issuer-signed certificate with RSA keys of
    /// KEY_STRENGTH bits.
    /// </summary>
    public class X509Certificate2Builder
    {
        /* Bits of security to use in RSA key generation */
        private const int KEY_STRENGTH = 2048;

        /// <summary>
        /// Marks the certificate as an intermediate authority that can sign other certificates.
        /// </summary>
        public bool Intermediate { get; set; }

        /* Parent certificate used to sign this one */
        public X509Certificate2 Issuer { get; set; }

        /* Comma-separated key-value pairs of form "CN=host.example, O=Organization, C=US" */
        public string SubjectName { get; set; }

        /* Not required for builder to work */
        public DateTime? NotBefore { get; set; }

        /// <summary>
        /// IssuerName and IssuerPrivateKey default to null; when they are not set, the certificate
        /// has no separate issuer.
        /// </summary>
        public string IssuerName { get; set; } = null;

        /// <summary>
        /// The issuer private key is used to sign this certificate.
        /// </summary>
        public AsymmetricAlgorithm IssuerPrivateKey { get; set; } = null;

        /* Not required for builder to work */
        public DateTime? NotAfter { get; set; }
    }
}
