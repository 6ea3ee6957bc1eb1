/*
 * Checks the pdftron.Crypto wrappers against .NET's own cryptography. Digests are compared with
 * HashAlgorithm output, and signatures are verified with the certificate's RSA public key.
 * Certificate getters are compared with the matching X509Certificate2 values. MakeCertificate
 * builds a fresh self-signed certificate for each test that needs one, with fixed names,
 * extensions, start time and serial, so the expected values can be read back from the .NET object.
 * Every failure case expects a PDFNetException.
 */
using System;
using System.IO;
using System.Linq;
using System.Security.Cryptography;
using System.Security.Cryptography.X509Certificates;
using System.Text;
using pdftron.Common;
using pdftron.Crypto;
using Xunit;
using NetCertificate = System.Security.Cryptography.X509Certificates.X509Certificate2;
using X509Certificate = pdftron.Crypto.X509Certificate;
using X509Extension = pdftron.Crypto.X509Extension;

namespace Wrapper.Tests
{
    public class CryptoTests
    {
        /// <summary>
        /// A fixed serial, so CertificateGettersMatchDotNet can compare GetSerialNumber with these
        /// exact bytes.
        /// </summary>
        static readonly byte[] Serial = { 0x01, 0x23, 0x45, 0x67, 0x89 };

        static NetCertificate MakeCertificate(RSA key)
        {
            // The subject has three attributes (CN, O and C); the getter tests sort and count
            // against exactly these.
            var request = new CertificateRequest("CN=Test Signer, O=Example Org, C=DE", key, HashAlgorithmName.SHA256, RSASignaturePadding.Pkcs1);
            // Basic constraints for a non-CA certificate, marked critical by the last argument;
            // the extension tests expect it first and critical.
            request.CertificateExtensions.Add(new X509BasicConstraintsExtension(false, false, 0, true));
            // Key usage is added second and is not critical, which is the case checked through
            // exts[1].
            request.CertificateExtensions.Add(new X509KeyUsageExtension(X509KeyUsageFlags.DigitalSignature, false));
            // A fixed start time keeps the validity and epoch-time checks deterministic.
            var notBefore = new DateTimeOffset(2026, 1, 2, 3, 4, 5, TimeSpan.Zero);
            // Passing the subject name as issuer makes the certificate self-signed.
            // CopyWithPrivateKey attaches the key so the PKCS#12 export contains it for signing.
            return request.Create(request.SubjectName, X509SignatureGenerator.CreateForRSA(key, RSASignaturePadding.Pkcs1),
                notBefore, notBefore.AddYears(1), Serial).CopyWithPrivateKey(key);
        }

        [Theory]
        [InlineData(DigestAlgorithm.Type.e_sha1, "SHA1")]
        [InlineData(DigestAlgorithm.Type.e_sha256, "SHA256")]
        [InlineData(DigestAlgorithm.Type.e_sha384, "SHA384")]
        [InlineData(DigestAlgorithm.Type.e_sha512, "SHA512")]
        public void CalculateDigestMatchesDotNet(DigestAlgorithm.Type type, string name)
        {
            byte[] message = Encoding.UTF8.GetBytes("The quick brown fox");
            // A name that CryptoConfig cannot resolve to a HashAlgorithm yields null, which makes
            // the comparison fail.
            Assert.Equal(CryptoConfig.CreateFromName(name) is HashAlgorithm h ? h.ComputeHash(message) : null,
                DigestAlgorithm.CalculateDigest(type, message));
        }

        [Fact]
        public void Ripemd160MatchesPublishedVectorAndUnknownTypeFails()
        {
            // The digest is compared as lowercase hex: 20 bytes become 40 characters.
            Assert.Equal("8eb208f7e05d987a9b044a8e98c6b087f15a0bfc",
                Convert.ToHexString(DigestAlgorithm.CalculateDigest(DigestAlgorithm.Type.e_ripemd160, Encoding.ASCII.GetBytes("abc"))).ToLowerInvariant());
            Assert.Throws<PDFNetException>(() => DigestAlgorithm.CalculateDigest(DigestAlgorithm.Type.e_unknown_digest_algorithm, new byte[1]));
        }

        [Fact]
        public void SignDigestFromFileAndBytesVerifiesWithTheCertificate()
        {
            using RSA key = RSA.Create(2048);
            using NetCertificate cert = MakeCertificate(key);
            // The PKCS#12 bytes are also written to a temp file, so the path overload and the byte
            // overload of SignDigest get the same key.
            byte[] p12 = cert.Export(X509ContentType.Pkcs12, "secret");
            string path = Path.GetTempFileName();
            File.WriteAllBytes(path, p12);
            byte[] digest = SHA256.HashData(Encoding.UTF8.GetBytes("document"));

            byte[] fromFile = DigestAlgorithm.SignDigest(digest, DigestAlgorithm.Type.e_sha256, path, "secret");
            byte[] fromBytes = DigestAlgorithm.SignDigest(digest, DigestAlgorithm.Type.e_sha256, p12, "secret");
            using RSA pub = cert.GetRSAPublicKey();
            // The result is a raw PKCS#1 v1.5 signature over the given digest, so .NET's
            // VerifyHash accepts it with the public key.
            Assert.True(pub.VerifyHash(digest, fromFile, HashAlgorithmName.SHA256, RSASignaturePadding.Pkcs1));
            // PKCS#1 v1.5 signing is deterministic, so the same key and digest must give identical
            // bytes from either source.
            Assert.Equal(fromFile, fromBytes);
            // A wrong password for the PKCS#12 data must fail rather than sign.
            Assert.Throws<PDFNetException>(() => DigestAlgorithm.SignDigest(digest, DigestAlgorithm.Type.e_sha256, p12, "wrong"));
            // A 5-byte digest does not match SHA-256's 32-byte length, and the call must throw.
            Assert.Throws<PDFNetException>(() => DigestAlgorithm.SignDigest(new byte[5], DigestAlgorithm.Type.e_sha256, p12, "secret"));
            // Only the tail of the parse error's message is checked.
            Assert.EndsWith("no start line", Assert.Throws<PDFNetException>(() => new X509Certificate(new byte[] { 1, 2, 3 })).Message);
            File.Delete(path);
        }

        [Fact]
        public void CertificateGettersMatchDotNet()
        {
            using RSA key = RSA.Create(2048);
            using NetCertificate net = MakeCertificate(key);
            // The certificate is built from the DER bytes of the .NET certificate, so every getter
            // has a .NET counterpart to compare with.
            using var cert = new X509Certificate(net.RawData);

            using (X501DistinguishedName subject = cert.GetSubjectField())
            {
                Assert.True(subject.HasAttribute(new ObjectIdentifier(ObjectIdentifier.Predefined.e_organization_name)));
                Assert.False(subject.HasAttribute(new ObjectIdentifier(ObjectIdentifier.Predefined.e_surname)));
                Assert.Equal(new[] { "Test Signer" }, subject.GetStringValuesForAttribute(new ObjectIdentifier(ObjectIdentifier.Predefined.e_common_name)));
                var all = subject.GetAllAttributesAndValues();
                // Values are sorted before comparing, so the check does not depend on the order in
                // which attributes are stored.
                Assert.Equal(new[] { "DE", "Example Org", "Test Signer" }, all.Select(a => a.GetStringValue()).OrderBy(s => s));
                Assert.Contains(all, a => a.GetAttributeTypeOID().GetRawValue().SequenceEqual(new uint[] { 2, 5, 4, 6 }));
            }
            // The issuer equals the subject because the certificate is self-signed.
            Assert.Equal(new[] { "Example Org" }, cert.GetIssuerField().GetStringValuesForAttribute(new ObjectIdentifier(ObjectIdentifier.Predefined.e_organization_name)));
            // Both sides are whole seconds since the Unix epoch; DateTimeOffset converts .NET's
            // local-time NotBefore back to UTC.
            Assert.Equal(new DateTimeOffset(net.NotBefore).ToUnixTimeSeconds(), cert.GetNotBeforeEpochTime());
            Assert.Equal(new DateTimeOffset(net.NotAfter).ToUnixTimeSeconds(), cert.GetNotAfterEpochTime());
            // The raw X.509 version field counts from zero, so 2 means a version 3 certificate,
            // the version that carries extensions.
            Assert.Equal(2, cert.GetRawX509VersionNumber());
            Assert.Contains("Test Signer", cert.ToString());
            // GetCertHashString returns uppercase hex, so the comparison ignores case.
            Assert.Equal(net.GetCertHashString(HashAlgorithmName.SHA256), cert.GetFingerprint(DigestAlgorithm.Type.e_sha256), ignoreCase: true);
            Assert.Equal(net.GetCertHashString(HashAlgorithmName.SHA1), cert.GetFingerprint(DigestAlgorithm.Type.e_sha1), ignoreCase: true);
            Assert.Equal(Serial, cert.GetSerialNumber());
            Assert.Equal(net.RawData, cert.GetData());

            X509Extension[] exts = cert.GetExtensions();
            // Extension OIDs are compared as dotted strings built by joining the raw arcs, in the
            // order the extensions were added.
            Assert.Equal(net.Extensions.Cast<System.Security.Cryptography.X509Certificates.X509Extension>().Select(e => e.Oid.Value),
                exts.Select(e => string.Join(".", e.GetObjectIdentifier().GetRawValue())));
            Assert.True(exts[0].IsCritical());
            Assert.False(exts[1].IsCritical());
            Assert.Equal(net.Extensions[0].RawData, exts[0].GetData());
            // The text form of the non-CA basic constraints extension is expected to contain
            // "CA:FALSE".
            Assert.Contains("CA:FALSE", exts[0].ToString());
        }

        [Fact]
        public void CertificateFromPemAndDerFilesAndFailures()
        {
            using RSA key = RSA.Create(2048);
            using NetCertificate net = MakeCertificate(key);
            string pem = Path.GetTempFileName(), der = Path.GetTempFileName();
            File.WriteAllText(pem, net.ExportCertificatePem());
            File.WriteAllBytes(der, net.RawData);
            // The PEM and DER files must both load to the same DER bytes.
            Assert.Equal(net.RawData, new X509Certificate(pem).GetData());
            Assert.Equal(net.RawData, new X509Certificate(der).GetData());
            Assert.Throws<PDFNetException>(() => new X509Certificate(new byte[] { 1, 2, 3 }));
            // A path that does not exist throws instead of yielding an empty certificate.
            Assert.Throws<PDFNetException>(() => new X509Certificate(pem + ".missing"));
            File.Delete(pem);
            File.Delete(der);
        }

        [Fact]
        public void ObjectIdentifiersFromEachSource()
        {
            Assert.Equal(new uint[] { 2, 5, 4, 3 }, new ObjectIdentifier(ObjectIdentifier.Predefined.e_common_name).GetRawValue());
            Assert.Equal(new uint[] { 2, 5, 4, 11 }, new ObjectIdentifier(ObjectIdentifier.Predefined.e_organizational_unit_name).GetRawValue());
            Assert.Equal(new uint[] { 1, 2, 840, 113549, 1, 1, 8 }, new ObjectIdentifier(ObjectIdentifier.Predefined.e_MGF1).GetRawValue());
            // Raw int arcs are accepted. The negative arc -5 is expected to read back as
            // 2147483643, which is 2^31 minus 5.
            Assert.Equal(new uint[] { 1, 2147483643 }, new ObjectIdentifier(new[] { 1, -5 }).GetRawValue());
            // A digest type alone is enough to build its algorithm OID.
            Assert.Equal(new uint[] { 2, 16, 840, 1, 101, 3, 4, 2, 1 }, new ObjectIdentifier(DigestAlgorithm.Type.e_sha256).GetRawValue());
            Assert.Equal(new uint[] { 1, 3, 36, 3, 2, 1 }, new ObjectIdentifier(DigestAlgorithm.Type.e_ripemd160).GetRawValue());
        }

        [Fact]
        public void AlgorithmIdentifiersAndPssParams()
        {
            var pss = new RSASSAPSSParams();
            // A new parameter set starts with salt length 20 and trailer field 1, plus non-null
            // digest and mask-generation algorithms.
            Assert.Equal(20u, pss.GetSaltLength());
            Assert.Equal(1u, pss.GetTrailerField());
            Assert.NotNull(pss.GetDigestAlgorithm());
            Assert.NotNull(pss.GetMaskGenAlgorithm());
            pss.SetSaltLength(32);
            pss.SetTrailerField(2);
            pss.SetDigestAlgorithm(new AlgorithmIdentifier(DigestAlgorithm.Type.e_sha512));
            pss.SetMaskGenAlgorithm(new AlgorithmIdentifier(ObjectIdentifier.Predefined.e_MGF1));
            // The setters round-trip: the values read back are the ones just set.
            Assert.Equal(32u, pss.GetSaltLength());
            Assert.Equal(2u, pss.GetTrailerField());

            var sha256 = new AlgorithmIdentifier(new ObjectIdentifier(DigestAlgorithm.Type.e_sha256));
            // The constructor's salt-length argument replaces the default 20.
            Assert.Equal(64u, new RSASSAPSSParams(sha256, 64).GetSaltLength());
            // The unknown digest type has no OID, so building an algorithm identifier from it
            // throws.
            Assert.Throws<PDFNetException>(() => new AlgorithmIdentifier(DigestAlgorithm.Type.e_unknown_digest_algorithm));
        }
    }
}
