/*
 * Runs tsa.py under python3 as a child process on a free loopback port and shares that process
 * across TimestampingTests through an xUnit class fixture. Each test builds a
 * TimestampingConfiguration, calls TestConfiguration and inspects the result and its embedded
 * verification result. The certificate the script writes to a temp PEM file becomes the trusted
 * certificate in VerificationOptions. The cases are a trusted request with a nonce, a request with
 * no trusted certificate, a closed port, and basic authentication; the last one starts its own
 * instance with credentials.
 */
using System;
using System.Diagnostics;
using System.IO;
using System.Net;
using System.Net.Sockets;
using pdftron.Crypto;
using pdftron.PDF;
using Xunit;

namespace Wrapper.Tests
{
    // Runs the stand-in timestamp authority (stubs/tsa) on a free loopback port.
    public sealed class StandInTsa : IDisposable
    {
        /// <summary>
        /// Child process running the script; Dispose kills it.
        /// </summary>
        readonly Process process;
        public readonly string Url;
        public readonly byte[] Certificate;

        public StandInTsa()
            : this(null, null)
        {
        }

        internal StandInTsa(string user, string password)
        {
            // Binding port 0 lets the OS pick a free port, which is read back and then released so
            // the script can bind it.
            var listener = new TcpListener(IPAddress.Loopback, 0);
            listener.Start();
            int port = ((IPEndPoint)listener.LocalEndpoint).Port;
            listener.Stop();
            string dir = AppContext.BaseDirectory;
            while (!Directory.Exists(Path.Combine(dir, "stubs", "tsa"))) dir = Path.GetDirectoryName(dir);
            // Temp file the script writes its certificate to as PEM; it is read back below.
            string cert = Path.GetTempFileName();
            var start = new ProcessStartInfo("python3") { RedirectStandardOutput = true, UseShellExecute = false };
            foreach (string arg in new[] { Path.Combine(dir, "stubs", "tsa", "tsa.py"), "--port", port.ToString(), "--cert-out", cert })
                start.ArgumentList.Add(arg);
            // Credentials are added only when a user is given; the public constructor passes none.
            if (user != null) foreach (string arg in new[] { "--user", user, "--password", password }) start.ArgumentList.Add(arg);
            process = Process.Start(start);
            // Blocks until the script prints its first line; any line other than "ready" fails
            // before Url and Certificate are set.
            Assert.Equal("ready", process.StandardOutput.ReadLine());
            Url = "http://127.0.0.1:" + port + "/";
            // Converts the PEM to raw DER bytes, the form that AddTrustedCertificate receives in
            // the tests.
            Certificate = System.Security.Cryptography.X509Certificates.X509Certificate2.CreateFromPem(File.ReadAllText(cert)).RawData;
        }

        public void Dispose()
        {
            process.Kill();
            // Waiting after Kill ensures the process has exited before the fixture is released.
            process.WaitForExit();
        }
    }

    public class TimestampingTests : IClassFixture<StandInTsa>
    {
        readonly StandInTsa tsa;

        public TimestampingTests(StandInTsa tsa)
        {
            this.tsa = tsa;
        }

        /// <summary>
        /// A null certificate leaves the options with nothing trusted, which is how the untrusted
        /// case is produced.
        /// </summary>
        VerificationOptions Trusting(byte[] certificate)
        {
            var opts = new VerificationOptions();
            if (certificate != null) opts.AddTrustedCertificate(certificate);
            return opts;
        }

        [Fact]
        public void TrustedAuthorityVerifiesEveryPart()
        {
            // The constructor URL is replaced on the next line, so success shows that the setter's
            // URL is the one used.
            using var config = new TimestampingConfiguration("http://127.0.0.1:1/unused");
            config.SetTimestampAuthorityServerURL(tsa.Url);
            config.SetUseNonce(true);
            using TimestampingResult result = config.TestConfiguration(Trusting(tsa.Certificate));
            // On failure, the result string is shown as the assertion message.
            Assert.True(result.GetStatus(), result.GetString());
            Assert.Contains("with nonce", result.GetString());
            Assert.Contains("PKI status: granted", result.GetString());
            Assert.Equal(0x30, result.GetData()[0]);
            Assert.True(result.HasResponseVerificationResult());

            using EmbeddedTimestampVerificationResult v = result.GetResponseVerificationResult();
            Assert.True(v.GetVerificationStatus());
            Assert.Equal(VerificationResult.DigestStatus.e_digest_verified, v.GetCMSDigestStatus());
            Assert.Equal(VerificationResult.DigestStatus.e_digest_verified, v.GetMessageImprintDigestStatus());
            Assert.Equal(VerificationResult.TrustStatus.e_trust_verified, v.GetTrustStatus());
            Assert.Equal("The digest is verified", v.GetCMSDigestStatusAsString());
            Assert.Equal("The digest is verified", v.GetMessageImprintDigestStatusAsString());
            Assert.Equal("The signer is trusted", v.GetTrustStatusAsString());
            Assert.True(v.HasTrustVerificationResult());
            Assert.True(v.GetTrustVerificationResult().WasSuccessful());
            Assert.Equal(DigestAlgorithm.Type.e_sha256, v.GetCMSSignatureDigestAlgorithm());
            Assert.Equal(DigestAlgorithm.Type.e_sha256, v.GetMessageImprintDigestAlgorithm());
            Assert.Empty(v.GetUnsupportedFeatures());
        }

        [Fact]
        public void UntrustedAuthorityStillVerifiesDigests()
        {
            using var config = new TimestampingConfiguration(tsa.Url);
            using TimestampingResult result = config.TestConfiguration(Trusting(null));
            Assert.True(result.GetStatus());
            Assert.Contains("without nonce", result.GetString());
            using EmbeddedTimestampVerificationResult v = result.GetResponseVerificationResult();
            // The overall status is false although the digests verify, because the trust check
            // fails.
            Assert.False(v.GetVerificationStatus());
            Assert.Equal(VerificationResult.DigestStatus.e_digest_verified, v.GetCMSDigestStatus());
            Assert.Equal(VerificationResult.TrustStatus.e_untrusted, v.GetTrustStatus());
            TrustVerificationResult trust = v.GetTrustVerificationResult();
            Assert.False(trust.WasSuccessful());
            Assert.Contains("not trusted", trust.GetResultString());
        }

        [Fact]
        public void ClosedPortGivesADiagnosticNotACrash()
        {
            // Uses the same free-port lookup but leaves nothing listening, so the request cannot
            // connect.
            var listener = new TcpListener(IPAddress.Loopback, 0);
            listener.Start();
            int port = ((IPEndPoint)listener.LocalEndpoint).Port;
            listener.Stop();
            using var config = new TimestampingConfiguration("http://127.0.0.1:" + port + "/");
            using TimestampingResult result = config.TestConfiguration(new VerificationOptions());
            Assert.False(result.GetStatus());
            Assert.Contains("HTTP request failed", result.GetString());
            Assert.False(result.HasResponseVerificationResult());
            // The getter throws when HasResponseVerificationResult is false.
            Assert.Throws<pdftron.Common.PDFNetException>(() => result.GetResponseVerificationResult());
        }

        [Fact]
        public void BasicAuthIsSentWhenAUserIsSet()
        {
            // A separate instance that requires these credentials, stopped when the test ends.
            using var guarded = new StandInTsa("alice", "s3cret");
            using var config = new TimestampingConfiguration(guarded.Url);
            config.SetTimestampAuthorityServerUsername("alice");
            // The wrong password comes first, so the server must answer 401 and the status must be
            // false.
            config.SetTimestampAuthorityServerPassword("wrong");
            using (TimestampingResult refused = config.TestConfiguration(Trusting(guarded.Certificate)))
            {
                Assert.False(refused.GetStatus());
                Assert.Contains("HTTP status: 401", refused.GetString());
            }
            // The same configuration object is reused, so this setter replaces the earlier
            // password.
            config.SetTimestampAuthorityServerPassword("s3cret");
            using TimestampingResult result = config.TestConfiguration(Trusting(guarded.Certificate));
            Assert.True(result.GetStatus(), result.GetString());
            Assert.True(result.GetResponseVerificationResult().GetVerificationStatus());
        }
    }
}
