using System.Runtime.CompilerServices;
using System.Runtime.InteropServices;
using System.Security.Cryptography;
using System.Security.Cryptography.X509Certificates;

namespace Presenter.Tests;

/// <summary>
/// A self-signed certificate for 127.0.0.1, made when the tests load, so that the stand-in can speak
/// https (the client downloads workflows over https only). This process trusts it through
/// SSL_CERT_FILE: the system bundle plus this certificate.
/// </summary>
public static class TestCertificate
{
    public const string Password = "test";

    public static string PfxPath { get; private set; }

    [ModuleInitializer]
    public static void Create()
    {
        var folder = Directory.CreateTempSubdirectory("flow-tls").FullName;
        using var key = RSA.Create(2048);
        var request = new CertificateRequest("CN=127.0.0.1", key, HashAlgorithmName.SHA256, RSASignaturePadding.Pkcs1);
        var names = new SubjectAlternativeNameBuilder();
        names.AddIpAddress(System.Net.IPAddress.Loopback);
        request.CertificateExtensions.Add(names.Build());
        request.CertificateExtensions.Add(new X509EnhancedKeyUsageExtension([new Oid("1.3.6.1.5.5.7.3.1")], false));
        using var certificate = request.CreateSelfSigned(DateTimeOffset.UtcNow.AddDays(-1), DateTimeOffset.UtcNow.AddDays(1));
        PfxPath = Path.Combine(folder, "server.pfx");
        File.WriteAllBytes(PfxPath, certificate.Export(X509ContentType.Pfx, Password));
        var bundle = Path.Combine(folder, "ca-bundle.crt");
        var system = "/etc/ssl/certs/ca-certificates.crt";
        File.WriteAllText(bundle, (File.Exists(system) ? File.ReadAllText(system) + "\n" : "") + certificate.ExportCertificatePem() + "\n");
        // OpenSSL and .NET's chain building read the variable natively (getenv): set both copies.
        Environment.SetEnvironmentVariable("SSL_CERT_FILE", bundle);
        if (OperatingSystem.IsLinux()) setenv("SSL_CERT_FILE", bundle, 1);
    }

    [DllImport("libc")]
    private static extern int setenv(string name, string value, int overwrite);
}
