// Stand-in for the certificate handling of the OPC UA SDK base (NormeTra.UaBase): ICertificate, Certificate,
// ICertificateStore with a directory store and a Windows (X509Store) store, SecurityUtils, CertificateFactory,
// CertificateValidator and the certificate event arguments. Written from the calls in NormeTra.UaBase/NormeTra.UaClient. The application
// (NormeTra.UaBase ApplicationInstance) is passed as object: NormeTra.UaBase references this assembly, not the other way round.
using System;
using System.Collections;
using System.Collections.Generic;
using System.IO;
using System.Net;
using System.Security.Cryptography;
using System.Security.Cryptography.X509Certificates;
using System.Text;
using NormeTra.UaSchema;

namespace NormeTra.UaBase
{
    /// <summary>An X.509 certificate and where it is kept.</summary>
    public interface ICertificate
    {
        string Thumbprint { get; }
        string SubjectName { get; }
        string ApplicationUri { get; }
        IList<string> DomainNames { get; }
        DateTime ValidFrom { get; }
        DateTime ValidTo { get; }
        bool HasPrivateKey { get; }
        string StorePath { get; }
        X509Certificate2 InternalCertificate { get; }
        byte[] GetRawData();
    }

    /// <summary>ICertificate over an X509Certificate2.</summary>
    public class Certificate : ICertificate
    {
        private readonly X509Certificate2 m_certificate;

        public Certificate(X509Certificate2 certificate) : this(certificate, null) { }

        public Certificate(X509Certificate2 certificate, string storePath)
        {
            if (certificate == null) throw new ArgumentNullException("certificate");
            m_certificate = certificate;
            StorePath = storePath;
        }

        public string Thumbprint { get { return m_certificate.Thumbprint; } }
        public string SubjectName { get { return m_certificate.Subject; } }
        public DateTime ValidFrom { get { return m_certificate.NotBefore.ToUniversalTime(); } }
        public DateTime ValidTo { get { return m_certificate.NotAfter.ToUniversalTime(); } }
        public bool HasPrivateKey { get { return m_certificate.HasPrivateKey; } }
        public string StorePath { get; internal set; }
        public X509Certificate2 InternalCertificate { get { return m_certificate; } }
        public byte[] GetRawData() { return m_certificate.RawData; }

        /// <summary>The URI entry of the subject alternative name.</summary>
        public string ApplicationUri
        {
            get
            {
                foreach (string entry in GetAlternativeNames())
                {
                    if (entry.StartsWith("URL=", StringComparison.OrdinalIgnoreCase)) return entry.Substring(4).Trim();
                    if (entry.StartsWith("URI:", StringComparison.OrdinalIgnoreCase)) return entry.Substring(4).Trim();
                }
                return null;
            }
        }

        /// <summary>The DNS and IP entries of the subject alternative name.</summary>
        public IList<string> DomainNames
        {
            get
            {
                List<string> names = new List<string>();
                foreach (string entry in GetAlternativeNames())
                {
                    int index = entry.IndexOfAny(new char[] { '=', ':' });
                    if (index < 0) continue;
                    string kind = entry.Substring(0, index).Trim();
                    if (kind.StartsWith("DNS", StringComparison.OrdinalIgnoreCase) || kind.StartsWith("IP", StringComparison.OrdinalIgnoreCase))
                    {
                        names.Add(entry.Substring(index + 1).Trim());
                    }
                }
                return names;
            }
        }

        private IEnumerable<string> GetAlternativeNames()
        {
            foreach (X509Extension extension in m_certificate.Extensions)
            {
                if (extension.Oid != null && extension.Oid.Value == "2.5.29.17")
                {
                    string text = extension.Format(false) ?? String.Empty;
                    foreach (string entry in text.Split(new char[] { ',', '\n' }, StringSplitOptions.RemoveEmptyEntries))
                    {
                        yield return entry.Trim();
                    }
                }
            }
        }

        public override string ToString() { return SubjectName + " [" + Thumbprint + "]"; }
    }

    /// <summary>A place where certificates (and their private keys) are kept.</summary>
    public interface ICertificateStore : IDisposable, IEnumerable<ICertificate>
    {
        string StoreType { get; }
        string StorePath { get; }
        ICertificate Find(string subjectName, string thumbprint, bool needPrivateKey);
        void Add(ICertificate certificate, bool overwrite, bool includePrivateKey);
        bool Remove(string thumbprint);
        string GetPrivateKeyFilePath(string thumbprint);
    }

    /// <summary>
    /// A certificate store in a directory: public certificates as "certs/&lt;thumbprint&gt;.der", certificates with
    /// private keys as "private/&lt;thumbprint&gt;.pfx". The directories are created when the first certificate is added.
    /// </summary>
    public class DirectoryCertificateStore : ICertificateStore
    {
        private readonly string m_directory;
        private readonly bool m_noPrivateKeys;

        public DirectoryCertificateStore(string storePath, bool noPrivateKeys)
        {
            StorePath = storePath;
            m_noPrivateKeys = noPrivateKeys;
            m_directory = FilePathUtils.GetAbsoluteDirectoryPath(storePath, new FilePathSettings() { SuppressExceptions = true, AllowMissing = true });
        }

        public string StoreType { get { return "Directory"; } }
        public string StorePath { get; private set; }

        private string CertsDirectory { get { return Path.Combine(m_directory, "certs"); } }
        private string PrivateDirectory { get { return Path.Combine(m_directory, "private"); } }

        public IEnumerator<ICertificate> GetEnumerator()
        {
            List<ICertificate> certificates = new List<ICertificate>();
            if (m_directory != null)
            {
                if (!m_noPrivateKeys && Directory.Exists(PrivateDirectory))
                {
                    foreach (string file in Directory.GetFiles(PrivateDirectory, "*.pfx"))
                    {
                        X509Certificate2 x509 = TryLoad(file, true);
                        if (x509 != null) certificates.Add(new Certificate(x509, StorePath));
                    }
                }
                if (Directory.Exists(CertsDirectory))
                {
                    foreach (string file in Directory.GetFiles(CertsDirectory, "*.der"))
                    {
                        X509Certificate2 x509 = TryLoad(file, false);
                        if (x509 != null && !certificates.Exists(c => c.Thumbprint == x509.Thumbprint)) certificates.Add(new Certificate(x509, StorePath));
                    }
                }
            }
            return certificates.GetEnumerator();
        }

        IEnumerator IEnumerable.GetEnumerator() { return GetEnumerator(); }

        private static X509Certificate2 TryLoad(string file, bool withKey)
        {
            try
            {
                return withKey
                    ? new X509Certificate2(file, String.Empty, X509KeyStorageFlags.Exportable | X509KeyStorageFlags.PersistKeySet)
                    : new X509Certificate2(File.ReadAllBytes(file));
            }
            catch (CryptographicException) { return null; }
        }

        public ICertificate Find(string subjectName, string thumbprint, bool needPrivateKey)
        {
            foreach (ICertificate certificate in this)
            {
                if (needPrivateKey && !certificate.HasPrivateKey) continue;
                if (!String.IsNullOrEmpty(thumbprint))
                {
                    if (String.Equals(certificate.Thumbprint, thumbprint, StringComparison.OrdinalIgnoreCase)) return certificate;
                    continue;
                }
                if (!String.IsNullOrEmpty(subjectName) && SecurityUtils.CompareDistinguishedName(certificate.SubjectName, subjectName)) return certificate;
            }
            return null;
        }

        public void Add(ICertificate certificate, bool overwrite, bool includePrivateKey)
        {
            if (certificate == null) throw new ArgumentNullException("certificate");
            if (m_directory == null) throw new StatusException(StatusCodes.BadConfigurationError, "The certificate store path cannot be resolved: {0}", StorePath);

            bool withKey = includePrivateKey && !m_noPrivateKeys && certificate.HasPrivateKey;
            string file = withKey ? Path.Combine(PrivateDirectory, certificate.Thumbprint + ".pfx") : Path.Combine(CertsDirectory, certificate.Thumbprint + ".der");
            if (File.Exists(file) && !overwrite) return;

            Directory.CreateDirectory(Path.GetDirectoryName(file));
            File.WriteAllBytes(file, withKey ? certificate.InternalCertificate.Export(X509ContentType.Pfx, String.Empty) : certificate.GetRawData());
        }

        public bool Remove(string thumbprint)
        {
            if (m_directory == null) return false;
            bool found = false;
            foreach (string file in new string[] { Path.Combine(CertsDirectory, thumbprint + ".der"), Path.Combine(PrivateDirectory, thumbprint + ".pfx") })
            {
                if (File.Exists(file)) { File.Delete(file); found = true; }
            }
            return found;
        }

        public string GetPrivateKeyFilePath(string thumbprint)
        {
            if (m_directory == null || m_noPrivateKeys) return null;
            string file = Path.Combine(PrivateDirectory, thumbprint + ".pfx");
            return File.Exists(file) ? file : null;
        }

        public void Dispose() { }
    }

    /// <summary>A certificate store of the operating system ("LocalMachine\My", "CurrentUser\Root", ...).</summary>
    public class WindowsCertificateStore : ICertificateStore
    {
        private readonly X509Store m_store;

        public WindowsCertificateStore(string storePath)
        {
            StorePath = storePath;
            int index = storePath.IndexOf('\\');
            StoreLocation location = String.Equals(storePath.Substring(0, Math.Max(index, 0)), "LocalMachine", StringComparison.OrdinalIgnoreCase) ? StoreLocation.LocalMachine : StoreLocation.CurrentUser;
            m_store = new X509Store(index >= 0 ? storePath.Substring(index + 1) : storePath, location);
        }

        public string StoreType { get { return "Windows"; } }
        public string StorePath { get; private set; }

        public IEnumerator<ICertificate> GetEnumerator()
        {
            List<ICertificate> certificates = new List<ICertificate>();
            m_store.Open(OpenFlags.ReadOnly | OpenFlags.OpenExistingOnly);
            try
            {
                foreach (X509Certificate2 x509 in m_store.Certificates) certificates.Add(new Certificate(x509, StorePath));
            }
            finally { m_store.Close(); }
            return certificates.GetEnumerator();
        }

        IEnumerator IEnumerable.GetEnumerator() { return GetEnumerator(); }

        public ICertificate Find(string subjectName, string thumbprint, bool needPrivateKey)
        {
            try
            {
                foreach (ICertificate certificate in this)
                {
                    if (needPrivateKey && !certificate.HasPrivateKey) continue;
                    if (!String.IsNullOrEmpty(thumbprint)) { if (String.Equals(certificate.Thumbprint, thumbprint, StringComparison.OrdinalIgnoreCase)) return certificate; continue; }
                    if (!String.IsNullOrEmpty(subjectName) && SecurityUtils.CompareDistinguishedName(certificate.SubjectName, subjectName)) return certificate;
                }
            }
            catch (CryptographicException) { }
            return null;
        }

        public void Add(ICertificate certificate, bool overwrite, bool includePrivateKey)
        {
            m_store.Open(OpenFlags.ReadWrite);
            try { m_store.Add(certificate.InternalCertificate); }
            finally { m_store.Close(); }
        }

        public bool Remove(string thumbprint)
        {
            m_store.Open(OpenFlags.ReadWrite);
            try
            {
                X509Certificate2Collection found = m_store.Certificates.Find(X509FindType.FindByThumbprint, thumbprint, false);
                foreach (X509Certificate2 x509 in found) m_store.Remove(x509);
                return found.Count > 0;
            }
            finally { m_store.Close(); }
        }

        public string GetPrivateKeyFilePath(string thumbprint) { return null; }

        public void Dispose() { }
    }

    /// <summary>A signature and the algorithm that made it.</summary>
    public class SignatureData
    {
        public string Algorithm { get; set; }
        public byte[] Signature { get; set; }
    }

    /// <summary>The URIs of the OPC UA security policies.</summary>
    public static class SecurityPolicies
    {
        public const string None = "http://opcfoundation.org/UA/SecurityPolicy#None";
        public const string Basic128Rsa15 = "http://opcfoundation.org/UA/SecurityPolicy#Basic128Rsa15";
        public const string Basic256 = "http://opcfoundation.org/UA/SecurityPolicy#Basic256";
        public const string Basic256Sha256 = "http://opcfoundation.org/UA/SecurityPolicy#Basic256Sha256";
    }

    /// <summary>Display names of the security profiles.</summary>
    public static class SecurityProfiles
    {
        /// <summary>The part after '#' of a policy URI, e.g. "Basic256Sha256".</summary>
        public static string GetDisplayName(string profileUri)
        {
            if (String.IsNullOrEmpty(profileUri)) return String.Empty;
            int index = profileUri.LastIndexOf('#');
            return index >= 0 ? profileUri.Substring(index + 1) : profileUri;
        }
    }

    /// <summary>Certificate, key and signature helpers.</summary>
    public static class SecurityUtils
    {
        public static ICertificateStore CreateStore(string storePath) { return CreateStore(null, storePath, false); }
        public static ICertificateStore CreateStore(string storePath, bool noPrivateKeys) { return CreateStore(null, storePath, noPrivateKeys); }

        /// <summary>Opens a "Windows" or "Directory" store; without a type the path decides.</summary>
        public static ICertificateStore CreateStore(string storeType, string storePath, bool noPrivateKeys)
        {
            if (String.IsNullOrEmpty(storePath)) throw new ArgumentNullException("storePath");
            if (String.IsNullOrEmpty(storeType)) storeType = IsWindowStorePath(storePath) ? "Windows" : "Directory";
            if (storeType == "Windows") return new WindowsCertificateStore(storePath);
            return new DirectoryCertificateStore(storePath, noPrivateKeys);
        }

        public static bool IsWindowStorePath(string storePath)
        {
            return storePath != null && (storePath.StartsWith("LocalMachine\\", StringComparison.OrdinalIgnoreCase) || storePath.StartsWith("CurrentUser\\", StringComparison.OrdinalIgnoreCase));
        }

        /// <summary>The first certificate of a DER blob (a certificate followed by its issuers); null for no data.</summary>
        public static ICertificate LoadCertificate(byte[] data)
        {
            ICertificate[] chain = LoadCertificateChain(data);
            return chain != null && chain.Length > 0 ? chain[0] : null;
        }

        /// <summary>All certificates of a DER blob of concatenated certificates; null for no data.</summary>
        public static ICertificate[] LoadCertificateChain(byte[] data)
        {
            if (data == null || data.Length == 0) return null;
            List<ICertificate> chain = new List<ICertificate>();
            int offset = 0;
            while (offset < data.Length)
            {
                int length = GetDerLength(data, offset);
                if (length <= 0 || offset + length > data.Length) throw new StatusException(StatusCodes.BadCertificateInvalid, "The certificate data is not valid DER.");
                byte[] bytes = new byte[length];
                Array.Copy(data, offset, bytes, 0, length);
                chain.Add(new Certificate(new X509Certificate2(bytes)));
                offset += length;
            }
            return chain.ToArray();
        }

        private static int GetDerLength(byte[] data, int offset)
        {
            if (offset + 2 > data.Length || data[offset] != 0x30) return -1;
            int first = data[offset + 1];
            if (first < 0x80) return 2 + first;
            int count = first & 0x7F;
            if (count > 4 || offset + 2 + count > data.Length) return -1;
            int length = 0;
            for (int ii = 0; ii < count; ii++) length = (length << 8) | data[offset + 2 + ii];
            return 2 + count + length;
        }

        public static byte[] Concat(params byte[][] arrays)
        {
            List<byte> result = new List<byte>();
            if (arrays != null) foreach (byte[] array in arrays) if (array != null) result.AddRange(array);
            return result.ToArray();
        }

        public static byte[] GetNonce(int length)
        {
            byte[] nonce = new byte[length];
            using (RandomNumberGenerator rng = RandomNumberGenerator.Create()) rng.GetBytes(nonce);
            return nonce;
        }

        /// <summary>True if both names are the same host; "localhost", the loopback addresses and this computer's name count as one.</summary>
        public static bool AreDomainsEqual(string domain1, string domain2)
        {
            if (String.Equals(domain1, domain2, StringComparison.OrdinalIgnoreCase)) return true;
            return IsLocal(domain1) && IsLocal(domain2);
        }

        private static bool IsLocal(string domain)
        {
            if (String.IsNullOrEmpty(domain)) return false;
            return String.Equals(domain, "localhost", StringComparison.OrdinalIgnoreCase) || domain == "127.0.0.1" || domain == "::1" || domain == "[::1]"
                || String.Equals(domain, Dns.GetHostName(), StringComparison.OrdinalIgnoreCase);
        }

        /// <summary>Compares two distinguished names field by field, ignoring case, order and spaces; a name without '=' is a common name.</summary>
        public static bool CompareDistinguishedName(string name1, string name2)
        {
            if (String.IsNullOrEmpty(name1) || String.IsNullOrEmpty(name2)) return String.IsNullOrEmpty(name1) && String.IsNullOrEmpty(name2);
            List<string> fields1 = ParseDistinguishedName(name1), fields2 = ParseDistinguishedName(name2);
            if (fields1.Count != fields2.Count) return false;
            fields1.Sort(StringComparer.OrdinalIgnoreCase);
            fields2.Sort(StringComparer.OrdinalIgnoreCase);
            for (int ii = 0; ii < fields1.Count; ii++) if (!String.Equals(fields1[ii], fields2[ii], StringComparison.OrdinalIgnoreCase)) return false;
            return true;
        }

        private static List<string> ParseDistinguishedName(string name)
        {
            List<string> fields = new List<string>();
            if (name.IndexOf('=') < 0) { fields.Add("CN=" + name.Trim()); return fields; }
            foreach (string part in name.Split(new char[] { ',', '/' }, StringSplitOptions.RemoveEmptyEntries))
            {
                int index = part.IndexOf('=');
                if (index < 0) continue;
                fields.Add(part.Substring(0, index).Trim() + "=" + part.Substring(index + 1).Trim().Trim('"'));
            }
            return fields;
        }

        /// <summary>The RSA key size of a certificate in bits.</summary>
        public static int GetPublicKeySize(ICertificate certificate)
        {
            RSA rsa = certificate.InternalCertificate.GetRSAPublicKey();
            return rsa != null ? rsa.KeySize : 0;
        }

        /// <summary>The size of the hash of the certificate's signature in bits.</summary>
        public static int GetHashSize(ICertificate certificate)
        {
            string oid = certificate.InternalCertificate.SignatureAlgorithm.Value;
            switch (oid)
            {
                case "1.2.840.113549.1.1.5": return 160;
                case "1.2.840.113549.1.1.11": return 256;
                case "1.2.840.113549.1.1.12": return 384;
                case "1.2.840.113549.1.1.13": return 512;
            }
            return 0;
        }

        /// <summary>True if the key and hash sizes of the certificate are allowed by the security policy.</summary>
        public static bool DoesCertificateSupportSecurityPolicy(ICertificate certificate, string securityPolicyUri)
        {
            if (securityPolicyUri == SecurityPolicies.None) return true;
            if (certificate == null) return false;
            int keySize = GetPublicKeySize(certificate);
            switch (securityPolicyUri)
            {
                case SecurityPolicies.Basic128Rsa15:
                case SecurityPolicies.Basic256: return keySize >= 1024 && keySize <= 2048;
                case SecurityPolicies.Basic256Sha256: return keySize >= 2048 && keySize <= 4096 && GetHashSize(certificate) >= 256;
            }
            return false;
        }

        /// <summary>True if the host of the URL is one of the certificate's domain names.</summary>
        public static bool DoesUrlMatchCertificate(X509Certificate2 certificate, Uri url)
        {
            if (certificate == null || url == null) return false;
            foreach (string domain in new Certificate(certificate).DomainNames)
            {
                if (AreDomainsEqual(domain, url.DnsSafeHost)) return true;
            }
            return false;
        }

        private static HashAlgorithmName GetHashName(string securityPolicyUri, out string algorithm)
        {
            if (securityPolicyUri == SecurityPolicies.Basic256Sha256)
            {
                algorithm = "http://www.w3.org/2001/04/xmldsig-more#rsa-sha256";
                return HashAlgorithmName.SHA256;
            }
            algorithm = "http://www.w3.org/2000/09/xmldsig#rsa-sha1";
            return HashAlgorithmName.SHA1;
        }

        /// <summary>Signs data with the private key of the certificate as the security policy asks; an empty signature for None.</summary>
        public static SignatureData Sign(X509Certificate2 certificate, string securityPolicyUri, byte[] dataToSign)
        {
            if (String.IsNullOrEmpty(securityPolicyUri) || securityPolicyUri == SecurityPolicies.None) return new SignatureData();
            string algorithm;
            HashAlgorithmName hash = GetHashName(securityPolicyUri, out algorithm);
            RSA rsa = certificate.GetRSAPrivateKey();
            if (rsa == null) throw new StatusException(StatusCodes.BadSecurityChecksFailed, "The certificate has no private key.");
            return new SignatureData() { Algorithm = algorithm, Signature = rsa.SignData(dataToSign, hash, RSASignaturePadding.Pkcs1) };
        }

        /// <summary>Checks a signature made with the private key of the certificate; always true for None.</summary>
        public static bool Verify(X509Certificate2 certificate, string securityPolicyUri, byte[] dataToVerify, SignatureData signature)
        {
            if (String.IsNullOrEmpty(securityPolicyUri) || securityPolicyUri == SecurityPolicies.None) return true;
            if (signature == null || signature.Signature == null) return false;
            string algorithm;
            HashAlgorithmName hash = GetHashName(securityPolicyUri, out algorithm);
            RSA rsa = certificate.GetRSAPublicKey();
            return rsa != null && rsa.VerifyData(dataToVerify, signature.Signature, hash, RSASignaturePadding.Pkcs1);
        }

        /// <summary>Encrypts a secret for the server as the security policy asks: RSA PKCS#1 v1.5 for Basic128Rsa15, RSA OAEP otherwise.</summary>
        public static byte[] Encrypt(X509Certificate2 certificate, string securityPolicyUri, byte[] data, out string algorithm)
        {
            RSA rsa = certificate.GetRSAPublicKey();
            if (securityPolicyUri == SecurityPolicies.Basic128Rsa15)
            {
                algorithm = "http://www.w3.org/2001/04/xmlenc#rsa-1_5";
                return EncryptBlocks(rsa, data, RSAEncryptionPadding.Pkcs1, 11);
            }
            algorithm = "http://www.w3.org/2001/04/xmlenc#rsa-oaep";
            return EncryptBlocks(rsa, data, RSAEncryptionPadding.OaepSHA1, 42);
        }

        private static byte[] EncryptBlocks(RSA rsa, byte[] data, RSAEncryptionPadding padding, int overhead)
        {
            int block = rsa.KeySize / 8 - overhead;
            List<byte> result = new List<byte>();
            for (int offset = 0; offset < data.Length; offset += block)
            {
                byte[] chunk = new byte[Math.Min(block, data.Length - offset)];
                Array.Copy(data, offset, chunk, 0, chunk.Length);
                result.AddRange(rsa.Encrypt(chunk, padding));
            }
            return result.ToArray();
        }
    }

    /// <summary>Public key algorithms of certificate types.</summary>
    public enum PublicKeyAlgorithm
    {
        RSA1024,
        RSA2048,
        RSA3072,
        RSA4096
    }

    /// <summary>Hash algorithms of certificate types.</summary>
    public enum HashAlgorithm
    {
        SHA1,
        SHA256,
        SHA384,
        SHA512
    }

    /// <summary>A trust list with the certificate types that use it.</summary>
    public class CertificateGroup
    {
        /// <summary>A kind of application certificate.</summary>
        public class CertificateType
        {
            public NodeId Id { get; set; }
            public PublicKeyAlgorithm PublicKeyAlgorithm { get; set; }
            public HashAlgorithm HashAlgorithm { get; set; }
            public string StorePath { get; set; }
            public string SubjectName { get; set; }
            public string Thumbprint { get; set; }
        }

        public string Name { get; set; }
        public string TrustedStoreLocation { get; set; }
        public string IssuersStoreLocation { get; set; }
        public CertificateType[] CertificateTypes { get; set; }
    }

    /// <summary>Settings of a new certificate.</summary>
    public class CreateCertificateSettings
    {
        public string CommonName { get; set; }
        public string SubjectName { get; set; }
        public string ApplicationUri { get; set; }
        public IList<string> DomainNames { get; set; }
        public ushort LifetimeInMonths { get; set; }
        public ushort KeySize { get; set; }
        public ushort HashSizeInBits { get; set; }
    }

    /// <summary>Creates self-signed application certificates.</summary>
    public static class CertificateFactory
    {
        /// <summary>Creates a self-signed RSA certificate with its private key and adds it to the store.</summary>
        public static ICertificate CreateCertificate(string storeType, string storePath, CreateCertificateSettings settings)
        {
            if (settings == null) throw new ArgumentNullException("settings");
            string subject = !String.IsNullOrEmpty(settings.SubjectName) ? settings.SubjectName : "CN=" + settings.CommonName;
            if (subject.IndexOf('=') < 0) subject = "CN=" + subject;

            using (RSA rsa = RSA.Create(settings.KeySize != 0 ? settings.KeySize : 2048))
            {
                HashAlgorithmName hash = settings.HashSizeInBits == 160 ? HashAlgorithmName.SHA1 : settings.HashSizeInBits == 384 ? HashAlgorithmName.SHA384 : settings.HashSizeInBits == 512 ? HashAlgorithmName.SHA512 : HashAlgorithmName.SHA256;
                CertificateRequest request = new CertificateRequest(subject, rsa, hash, RSASignaturePadding.Pkcs1);

                SubjectAlternativeNameBuilder names = new SubjectAlternativeNameBuilder();
                if (!String.IsNullOrEmpty(settings.ApplicationUri)) names.AddUri(new Uri(settings.ApplicationUri));
                if (settings.DomainNames != null)
                {
                    foreach (string domain in settings.DomainNames)
                    {
                        IPAddress address;
                        if (IPAddress.TryParse(domain, out address)) names.AddIpAddress(address); else names.AddDnsName(domain);
                    }
                }
                request.CertificateExtensions.Add(names.Build());
                request.CertificateExtensions.Add(new X509BasicConstraintsExtension(false, false, 0, true));
                request.CertificateExtensions.Add(new X509KeyUsageExtension(X509KeyUsageFlags.DigitalSignature | X509KeyUsageFlags.NonRepudiation | X509KeyUsageFlags.KeyEncipherment | X509KeyUsageFlags.DataEncipherment | X509KeyUsageFlags.KeyCertSign, true));

                DateTimeOffset now = DateTimeOffset.UtcNow.AddDays(-1);
                X509Certificate2 created = request.CreateSelfSigned(now, now.AddMonths(settings.LifetimeInMonths != 0 ? settings.LifetimeInMonths : 60));
                X509Certificate2 exportable = new X509Certificate2(created.Export(X509ContentType.Pfx, String.Empty), String.Empty, X509KeyStorageFlags.Exportable | X509KeyStorageFlags.PersistKeySet);

                Certificate certificate = new Certificate(exportable, storePath);
                if (!String.IsNullOrEmpty(storePath))
                {
                    using (ICertificateStore store = SecurityUtils.CreateStore(storeType, storePath, false))
                    {
                        store.Add(certificate, true, true);
                    }
                }
                return certificate;
            }
        }
    }

    /// <summary>Arguments of the CertificateValidation event raised for a certificate that failed a check.</summary>
    public class CertificateValidationEventArgs : EventArgs
    {
        public CertificateValidationEventArgs(ICertificateStore trustedStore, ICertificateStore issuerStore, string endpointUrl, StatusCode error, ICertificate certificate, ICertificate[] issuers)
        {
            TrustedStore = trustedStore;
            IssuerStore = issuerStore;
            EndpointUrl = endpointUrl;
            Error = error;
            Certificate = certificate;
            Issuers = issuers;
        }

        public ICertificateStore TrustedStore { get; private set; }
        public ICertificateStore IssuerStore { get; private set; }
        public string EndpointUrl { get; private set; }
        public StatusCode Error { get; private set; }
        public ICertificate Certificate { get; private set; }
        public ICertificate[] Issuers { get; private set; }
        public bool Accept { get; set; }
    }

    public delegate void CertificateValidationEventHandler(CertificateValidator sender, CertificateValidationEventArgs e);

    /// <summary>Arguments of the application's UntrustedCertificate event.</summary>
    public class UntrustedCertificateEventArgs : EventArgs
    {
        public UntrustedCertificateEventArgs(object application, CertificateValidationEventArgs e)
        {
            Application = application;
            Certificate = e.Certificate;
            Issuers = e.Issuers;
            Error = e.Error;
            EndpointUrl = e.EndpointUrl;
        }

        /// <summary>The application (an ApplicationInstance).</summary>
        public object Application { get; private set; }
        public ICertificate Certificate { get; private set; }
        public ICertificate[] Issuers { get; private set; }
        public StatusCode Error { get; private set; }
        public string EndpointUrl { get; private set; }

        /// <summary>Accept the certificate for this run.</summary>
        public bool Accept { get; set; }

        /// <summary>Add the accepted certificate to the trust list.</summary>
        public bool Persist { get; set; }
    }

    public delegate void UntrustedCertificateEventHandler(object sender, UntrustedCertificateEventArgs e);

    /// <summary>Arguments of the application's MissingApplicationCertificate event.</summary>
    public class CreateCertificateEventArgs : EventArgs
    {
        public CreateCertificateEventArgs(object application, CertificateIdentifier certificateIdentifier, IList<string> domainNames, bool silent)
        {
            Application = application;
            CertificateIdentifier = certificateIdentifier;
            DomainNames = domainNames;
            Silent = silent;
        }

        public object Application { get; private set; }
        public CertificateIdentifier CertificateIdentifier { get; private set; }
        public IList<string> DomainNames { get; private set; }
        public bool Silent { get; private set; }
        public ICertificate NewCertificate { get; set; }
        public bool UpdateConfiguration { get; set; }
    }

    public delegate void CreateCertificateEventHandler(object sender, CreateCertificateEventArgs e);

    /// <summary>Arguments of the application's MissingHttpsCertificate event.</summary>
    public class CreateHttpsCertificateEventArgs : EventArgs
    {
        public CreateHttpsCertificateEventArgs(object application, Uri url, StatusCode error)
        {
            Application = application;
            Url = url;
            Error = error;
        }

        public object Application { get; private set; }
        public Uri Url { get; private set; }
        public StatusCode Error { get; private set; }
        public ICertificate NewCertificate { get; set; }
    }

    public delegate void CreateHttpsCertificateEventHandler(object sender, CreateHttpsCertificateEventArgs e);

    /// <summary>
    /// Checks certificates: validity period, issuers and trust. A certificate that fails a check raises
    /// CertificateValidation; unless a handler accepts it, Validate throws a StatusException with the error.
    /// </summary>
    public class CertificateValidator
    {
        private readonly object m_application;
        private readonly NormeTra.UaSchema.EndpointConfiguration m_endpoint;
        private readonly CertificateCheckSettings m_settings;
        private readonly HashSet<string> m_accepted = new HashSet<string>(StringComparer.OrdinalIgnoreCase);
        private ICertificate m_applicationCertificate;

        /// <param name="application">The application (an ApplicationInstance) whose TrustedStore and IssuerStore are used when no endpoint is given.</param>
        public CertificateValidator(object application, NormeTra.UaSchema.EndpointConfiguration endpoint, CertificateCheckSettings settings)
        {
            m_application = application;
            m_endpoint = endpoint;
            m_settings = settings;
        }

        public event CertificateValidationEventHandler CertificateValidation;

        private ICertificateStore TrustedStore { get { return m_endpoint != null ? m_endpoint.TrustedStore : GetApplicationStore("TrustedStore"); } }
        private ICertificateStore IssuerStore { get { return m_endpoint != null ? m_endpoint.IssuerStore : GetApplicationStore("IssuerStore"); } }

        private ICertificateStore GetApplicationStore(string name)
        {
            if (m_application == null) return null;
            System.Reflection.PropertyInfo property = m_application.GetType().GetProperty(name);
            return property != null ? property.GetValue(m_application, null) as ICertificateStore : null;
        }

        /// <summary>Uses a new application certificate; it is trusted by this validator.</summary>
        public void ChangeApplicationCertificate(ICertificate certificate)
        {
            m_applicationCertificate = certificate;
        }

        /// <summary>Accepts a certificate for the rest of the run.</summary>
        public void Accept(ICertificate certificate)
        {
            if (certificate != null) lock (m_accepted) m_accepted.Add(certificate.Thumbprint);
        }

        /// <summary>The issuers of a certificate found in the issuer and trusted stores, nearest first.</summary>
        public List<ICertificate> GetIssuers(ICertificate certificate)
        {
            List<ICertificate> issuers = new List<ICertificate>();
            ICertificate current = certificate;
            while (current != null && !SecurityUtils.CompareDistinguishedName(current.InternalCertificate.Issuer, current.SubjectName))
            {
                ICertificate issuer = FindBySubject(IssuerStore, current.InternalCertificate.Issuer) ?? FindBySubject(TrustedStore, current.InternalCertificate.Issuer);
                if (issuer == null || issuers.Exists(c => c.Thumbprint == issuer.Thumbprint)) break;
                issuers.Add(issuer);
                current = issuer;
            }
            return issuers;
        }

        private static ICertificate FindBySubject(ICertificateStore store, string subject)
        {
            if (store == null) return null;
            try { return store.Find(subject, null, false); }
            catch (Exception) { return null; }
        }

        public void Validate(ICertificate certificate) { Validate(certificate, null, null, null); }
        public void Validate(ICertificate certificate, string applicationUri, string endpointUrl) { Validate(certificate, null, applicationUri, endpointUrl); }

        /// <summary>Checks the certificate; the chain sent with it counts as its issuers.</summary>
        public void Validate(ICertificate certificate, ICertificate[] chain, string applicationUri, string endpointUrl)
        {
            if (certificate == null) throw new StatusException(StatusCodes.BadCertificateInvalid, "No certificate.");

            // No host name check is made: endpointUrl only reaches the event arguments and is
            // never compared with the certificate's domain names, whereas OPC UA certificate
            // validation compares the endpoint host with them.
            StatusCode error = StatusCodes.Good;
            DateTime now = DateTime.UtcNow;

            if (certificate.ValidFrom > now || certificate.ValidTo < now)
            {
                error = new StatusCode(StatusCodes.BadCertificateTimeInvalid, "Certificate {0} is not valid at this time.", certificate.SubjectName);
            }
            else if (!String.IsNullOrEmpty(applicationUri) && certificate.ApplicationUri != null && certificate.ApplicationUri != applicationUri)
            {
                // The URI check runs only when the certificate carries a URI, so a certificate
                // without one passes it here, although OPC UA requires an application certificate
                // to hold its application URI in the subject alternative name.
                error = new StatusCode(StatusCodes.BadCertificateUriInvalid, "Certificate URI {0} does not match {1}.", certificate.ApplicationUri, applicationUri);
            }
            else if (!IsTrusted(certificate, chain))
            {
                error = new StatusCode(StatusCodes.BadCertificateUntrusted, "Certificate {0} is not trusted.", certificate.SubjectName);
            }

            if (error.IsGood() || (m_settings != null && m_settings.IsSuppressed(error.Code))) return;

            CertificateValidationEventHandler callback = CertificateValidation;
            if (callback != null)
            {
                List<ICertificate> issuers = new List<ICertificate>();
                if (chain != null) for (int ii = 1; ii < chain.Length; ii++) issuers.Add(chain[ii]);
                CertificateValidationEventArgs e = new CertificateValidationEventArgs(TrustedStore, IssuerStore, endpointUrl, error, certificate, issuers.ToArray());
                callback(this, e);
                if (e.Accept) { Accept(certificate); return; }
            }

            throw new StatusException(error);
        }

        /// <summary>Trusted are the certificates in the trusted store, the accepted ones and the application's own.</summary>
        private bool IsTrusted(ICertificate certificate, ICertificate[] chain)
        {
            // Trust here is only a thumbprint match against the accepted certificates, the
            // application's own certificate and the trusted store. The chain argument is not read,
            // and issuer signatures, issuer validity and revocation are not checked, while the
            // certificate validation steps of OPC UA check all of them.
            lock (m_accepted) if (m_accepted.Contains(certificate.Thumbprint)) return true;
            if (m_applicationCertificate != null && m_applicationCertificate.Thumbprint == certificate.Thumbprint) return true;

            ICertificateStore trusted = TrustedStore;
            return trusted != null && FindByThumbprint(trusted, certificate.Thumbprint);
        }

        private static bool FindByThumbprint(ICertificateStore store, string thumbprint)
        {
            try { return store.Find(null, thumbprint, false) != null; }
            catch (Exception) { return false; }
        }
    }
}
