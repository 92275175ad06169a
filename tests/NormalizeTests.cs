/*
 * Runs the built normalize.dll as a separate dotnet process and checks both what it prints and how
 * it rewrites files in place. Run returns captured standard output and fails the test on any
 * nonzero exit code. Write and AssertUtf8 create inputs in one shared temp directory and compare
 * the rewritten bytes exactly.
 */
using System;
using System.Diagnostics;
using System.IO;
using System.Text;
using System.Xml;
using Xunit;

public class NormalizeTests {
	/// <summary>
	/// Created once for the class, so tests writing the same file name would overwrite each other.
	/// </summary>
	static string dir = Directory.CreateTempSubdirectory ().FullName;

	static string Run (params string[] args)
	{
		ProcessStartInfo info = new ProcessStartInfo ("dotnet") { RedirectStandardOutput = true };
		info.ArgumentList.Add (Path.Combine (AppContext.BaseDirectory, "normalize.dll"));
		foreach (string arg in args)
			info.ArgumentList.Add (arg);
		Process p = Process.Start (info);
		// Reading all output before WaitForExit keeps a full pipe buffer from blocking the child.
		string output = p.StandardOutput.ReadToEnd ();
		p.WaitForExit ();
		Assert.Equal (0, p.ExitCode);
		return output;
	}

	static string Write (string name, string text, Encoding encoding)
	{
		string path = Path.Combine (dir, name);
		File.WriteAllText (path, text, encoding);
		return path;
	}

	static void AssertUtf8 (string text, string path)
	{
		// GetBytes emits no byte order mark, so the file must begin directly with the declaration
		// and use "\n" newlines.
		Assert.Equal (Encoding.UTF8.GetBytes ("<?xml version=\"1.0\" encoding=\"utf-8\"?>\n" + text), File.ReadAllBytes (path));
	}

	[Fact]
	public void NoArgumentPrintsUsage ()
	{
		Assert.Equal ("normalize.exe <files>\n", Run ());
	}

	[Fact]
	public void RewritesEachFile ()
	{
		string latin = Write ("latin.xml", "<?xml version=\"1.0\" encoding=\"ISO-8859-1\"?><a><b>\u00e9</b></a>", Encoding.Latin1);
		string doctype = Write ("doctype.xml", "<!DOCTYPE a SYSTEM \"missing.dtd\"><a><b/></a>", Encoding.ASCII);
		Run (latin, doctype);
		AssertUtf8 ("<a>\n  <b>\u00e9</b>\n</a>", latin);
		// The DTD file does not exist, yet the run succeeds and the output gains an empty "[]"
		// subset.
		AssertUtf8 ("<!DOCTYPE a SYSTEM \"missing.dtd\"[]>\n<a>\n  <b />\n</a>", doctype);
	}

	[Fact]
	public void MalformedFileIsReportedAndLeft ()
	{
		string bad = Write ("bad.xml", "<a><b></a>", Encoding.ASCII);
		string good = Write ("good.xml", "<a><b/></a>", Encoding.ASCII);
		// The expected report reuses XmlDocument's own message for the same file.
		string message = Assert.Throws<XmlException> (() => new XmlDocument ().Load (bad)).Message;
		// Exit code must still be zero although one file is malformed.
		Assert.Equal (bad + " is not a wellformed XML document.\n" + message + "\n", Run (bad, good));
		Assert.Equal ("<a><b></a>", File.ReadAllText (bad));
		AssertUtf8 ("<a>\n  <b />\n</a>", good);
	}
}
