/*
 * Rewrites each named XML file in place as UTF-8 without a byte-order mark, reporting files that
 * fail to parse.
 */
using System;
using System.Xml;
using System.IO;
using System.Text;

class XmlNormalizer {
	static void Main (string[] args)
	{
		if (args == null || args.Length == 0) {
			Console.WriteLine ("normalize.exe <files>");
			Environment.Exit (0);
		}
		foreach (string str in args) {
			XmlDocument doc = new XmlDocument ();
			// A null resolver stops loading from fetching external DTDs or entities.
			doc.XmlResolver = null;
			try {
				doc.Load (str);
				// Opened only after a successful load, so a malformed file is never truncated.
				StreamWriter writer = new StreamWriter (str, false, new UTF8Encoding(false));
				doc.Save (writer);
				writer.Close ();
			} catch (XmlException e) {
				Console.WriteLine (str + " is not a wellformed XML document.");
				Console.WriteLine (e.Message);
			}
		}
	}
}
