// Stand-in for Syncfusion Essential: an Office Open XML package held in memory, shared by the
// Word and Excel stand-ins.
using System.Collections.Generic;
using System.IO;
using System.IO.Compression;
using System.Linq;
using System.Xml.Linq;

namespace Syncfusion
{
    internal class Package
    {
        internal readonly Dictionary<string, byte[]> Parts = new Dictionary<string, byte[]>();
        internal readonly string Main;
        internal readonly string MainType;

        // Reads the package; its main part's content type must name the kind ("word", "sheet").
        internal Package(Stream stream, string kind)
        {
            using (ZipArchive zip = new ZipArchive(stream, ZipArchiveMode.Read, true))
                foreach (ZipArchiveEntry entry in zip.Entries)
                    using (Stream part = entry.Open())
                    {
                        MemoryStream bytes = new MemoryStream();
                        part.CopyTo(bytes);
                        Parts[entry.FullName] = bytes.ToArray();
                    }
            XElement main = Xml("[Content_Types].xml").Root.Elements().FirstOrDefault(e =>
                ((string)e.Attribute("ContentType") ?? "").Contains(kind) && ((string)e.Attribute("ContentType")).EndsWith("main+xml"));
            if (main == null)
                throw new InvalidDataException("The package holds no " + kind + " document.");
            Main = ((string)main.Attribute("PartName")).TrimStart('/');
            MainType = (string)main.Attribute("ContentType");
        }

        internal XDocument Xml(string part)
        {
            return XDocument.Load(new MemoryStream(Parts[part]));
        }

        internal void Set(string part, XDocument xml)
        {
            MemoryStream bytes = new MemoryStream();
            xml.Save(bytes);
            Parts[part] = bytes.ToArray();
        }

        internal void Save(Stream stream)
        {
            using (ZipArchive zip = new ZipArchive(stream, ZipArchiveMode.Create, true))
                foreach (KeyValuePair<string, byte[]> part in Parts)
                    using (Stream entry = zip.CreateEntry(part.Key).Open())
                        entry.Write(part.Value, 0, part.Value.Length);
        }
    }
}
