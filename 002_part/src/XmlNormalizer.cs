/*
 * Rewrites each XML file named on the command line in place, as UTF-8 without a byte order mark,
 * and reports files that fail to parse.
 */
using System.Xml;
using System.Text;
using System.IO;

class XmlNormalizer {
    static void Main (string [] args)
	{
		if (args == null || args.Length == 0)
		{
			System.Console.WriteLine ("normalize.exe <files>");
			System.Environment.Exit(0);
		}

		foreach (string elem in args) {
			XmlDocument doc = new XmlDocument ();
			// A null resolver keeps Load from fetching external DTDs or entities.
			doc.XmlResolver = null;
			try{
				doc.Load (elem);
				// The file is opened for overwriting only after Load succeeds, so a malformed file
				// is left unchanged.
				StreamWriter writer = new StreamWriter (elem, false, new UTF8Encoding(false));
				doc.Save (writer);
				writer.Close();				
			} catch (XmlException e){
				System.Console.WriteLine (elem + " is not a wellformed XML document.");
				System.Console.WriteLine (e.Message);
			}
		}
	}
}
