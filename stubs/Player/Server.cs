// The game server stand-in: a small HTTPS server (Kestrel) on the address of the ServerURL setting in the
// shipped GAMEDATA sheet, serving the files in server/ (server data, placeholder banner) with a certificate
// made at start that the WWW stand-in trusts. Every answer carries the HTTP Date header (the trusted time).
using System;
using System.IO;
using System.Net;
using System.Security.Cryptography;
using System.Security.Cryptography.X509Certificates;
using Microsoft.AspNetCore.Builder;
using Microsoft.AspNetCore.Hosting;
using Microsoft.AspNetCore.Http;
using Microsoft.Extensions.Logging;

public static class Server
{
	private static WebApplication _app;

	// The ServerURL setting from the shipped sheet data (tab-separated "ServerURL<TAB>url").
	public static string ReadServerURL()
	{
		foreach (string line in File.ReadAllLines(Path.Combine(AppContext.BaseDirectory, "Resources", "sheets", "GAMEDATA.txt"))) {
			string[] cells = line.Split('\t');
			if (cells.Length > 1 && cells[0].Trim() == "ServerURL") return cells[1].Trim();
		}
		return null;
	}

	// Starts once per process; false (and the game runs offline) when the address can't be taken.
	public static bool Start(string url)
	{
		if (_app != null) return true;
		if (url == null) return false;
		Uri uri = new Uri(url);
		X509Certificate2 cert = certificate(uri.Host);
		UnityEngine.WWW.trustedCertificate = cert;
		string dir = Path.Combine(AppContext.BaseDirectory, "server");
		WebApplicationBuilder builder = WebApplication.CreateSlimBuilder(new WebApplicationOptions {ContentRootPath = AppContext.BaseDirectory});
		builder.Logging.ClearProviders();
		builder.WebHost.ConfigureKestrel(k => {
			if (uri.IsLoopback) {
				k.ListenLocalhost(uri.Port, l => l.UseHttps(cert));
			} else {
				foreach (IPAddress ip in Dns.GetHostAddresses(uri.Host)) k.Listen(ip, uri.Port, l => l.UseHttps(cert));
			}
		});
		WebApplication app = builder.Build();
		app.MapGet("/", () => "ok");
		// "{host}" in a text file becomes the address the request came to, so links point back here.
		app.MapGet("/{file}", (string file, HttpContext ctx) => {
			string path = Path.Combine(dir, Path.GetFileName(file));
			if (!File.Exists(path)) return Results.NotFound();
			if (path.EndsWith(".png")) return Results.Bytes(File.ReadAllBytes(path), "image/png");
			return Results.Text(File.ReadAllText(path).Replace("{host}", ctx.Request.Host.Value), "text/plain");
		});
		try {
			app.StartAsync().GetAwaiter().GetResult();
		} catch (Exception e) {
			Console.WriteLine("server: can't listen on " + uri.Authority + " (" + e.Message + "), running offline");
			return false;
		}
		_app = app;
		// One request first, so the game's own requests find the client and the connection ready.
		UnityEngine.WWW warm = new UnityEngine.WWW(url);
		while (!warm.isDone) System.Threading.Thread.Sleep(5);
		return true;
	}

	public static void Stop()
	{
		if (_app == null) return;
		_app.StopAsync().GetAwaiter().GetResult();
		_app = null;
	}

	private static X509Certificate2 certificate(string host)
	{
		using (RSA rsa = RSA.Create(2048)) {
			CertificateRequest req = new CertificateRequest("CN=" + host, rsa, HashAlgorithmName.SHA256, RSASignaturePadding.Pkcs1);
			SubjectAlternativeNameBuilder san = new SubjectAlternativeNameBuilder();
			san.AddDnsName(host);
			req.CertificateExtensions.Add(san.Build());
			req.CertificateExtensions.Add(new X509EnhancedKeyUsageExtension(new OidCollection {new Oid("1.3.6.1.5.5.7.3.1")}, false));
			using (X509Certificate2 c = req.CreateSelfSigned(DateTimeOffset.UtcNow.AddDays(-1), DateTimeOffset.UtcNow.AddYears(1))) {
				return X509CertificateLoader.LoadPkcs12(c.Export(X509ContentType.Pfx), null);
			}
		}
	}
}
