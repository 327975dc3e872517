// Stand-in for the runtime library's XML reader (GeneXus.XML), written from the module's callers.
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Xml.Linq;

namespace GeneXus.XML
{
	/// <summary>Reads the elements of an XML file in document order.</summary>
	public class GXXMLReader
	{
		readonly string basePath;
		List<XElement> elements = new List<XElement>();
		int position = -1;

		public GXXMLReader(string basePath)
		{
			this.basePath = basePath ?? "";
		}

		public void Open(string fileName)
		{
			string path = Path.IsPathRooted(fileName) ? fileName : Path.Combine(basePath, fileName);
			elements = File.Exists(path) ? XDocument.Load(path).Descendants().ToList() : new List<XElement>();
			position = -1;
		}

		XElement Current => position >= 0 && position < elements.Count ? elements[position] : null;

		/// <summary>Moves to the next element of the given name; the type argument is not used.</summary>
		public short ReadType(int type, string name)
		{
			while (++position < elements.Count)
				if (elements[position].Name.LocalName == name)
					return 1;
			return 0;
		}

		public short Read()
		{
			return (short)(++position < elements.Count ? 1 : 0);
		}

		public string Name => Current?.Name.LocalName ?? "";

		public string Value => Current == null || Current.HasElements ? "" : Current.Value;

		public void Close()
		{
			elements = new List<XElement>();
			position = -1;
		}
	}
}
