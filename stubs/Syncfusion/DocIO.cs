// Stand-in for Syncfusion DocIO: Word documents as Office Open XML packages (.docx, .docm, .dotx,
// .dotm), each entity a view of its element in the main document part; binary .doc does not open.
using System;
using System.Collections;
using System.Collections.Generic;
using System.Drawing;
using System.Drawing.Imaging;
using System.IO;
using System.Linq;
using System.Text.RegularExpressions;
using System.Xml.Linq;
using Syncfusion.DocIO;
using static Syncfusion.DocIO.DLS.WordDocument;

namespace Syncfusion.DocIO
{
    public enum FormatType { Doc, Automatic, Docx, Docm, Dotx, Dotm }
}

namespace Syncfusion.DocIO.DLS
{
    public enum EntityType { Undefined, Paragraph }

    public enum BreakType { LineBreak }

    public class WordDocument : IDisposable
    {
        internal static readonly XNamespace W = "http://schemas.openxmlformats.org/wordprocessingml/2006/main";
        const string Drawing = "<w:drawing xmlns:w='http://schemas.openxmlformats.org/wordprocessingml/2006/main' xmlns:wp='http://schemas.openxmlformats.org/drawingml/2006/wordprocessingDrawing' xmlns:a='http://schemas.openxmlformats.org/drawingml/2006/main' xmlns:pic='http://schemas.openxmlformats.org/drawingml/2006/picture' xmlns:r='http://schemas.openxmlformats.org/officeDocument/2006/relationships'><wp:inline><wp:extent cx='{0}' cy='{1}'/><wp:docPr id='{2}' name='Picture {2}'/><a:graphic><a:graphicData uri='http://schemas.openxmlformats.org/drawingml/2006/picture'><pic:pic><pic:nvPicPr><pic:cNvPr id='{2}' name='Picture {2}'/><pic:cNvPicPr/></pic:nvPicPr><pic:blipFill><a:blip r:embed='rIdDocgen{2}'/><a:stretch><a:fillRect/></a:stretch></pic:blipFill><pic:spPr><a:xfrm><a:off x='0' y='0'/><a:ext cx='{0}' cy='{1}'/></a:xfrm><a:prstGeom prst='rect'/></pic:spPr></pic:pic></a:graphicData></a:graphic></wp:inline></w:drawing>";
        Package package;
        internal XDocument Xml;

        /// <summary>
        /// Leaves the package and Xml null, so Sections, FindAll and Save fail until Open is
        /// called, whereas DocIO's parameterless constructor gives an empty document that can be
        /// built up.
        /// </summary>
        public WordDocument() { }

        public WordDocument(Stream stream, FormatType formatType)
        {
            Open(stream, formatType);
        }

        public FormatType ActualFormatType { get; private set; }

        /// <summary>
        /// Each read builds one section over the whole document, however many section breaks it
        /// holds, whereas DocIO gives one WSection per section.
        /// </summary>
        public WSection[] Sections => new[] { new WSection(this, Xml.Root) };

        public BookmarkCollection Bookmarks => new BookmarkCollection(this);

        // Opens any Word package, its format read from its content type; binary .doc is not read.
        public void Open(Stream stream, FormatType formatType)
        {
            if (formatType == FormatType.Doc)
                throw new NotSupportedException("Binary .doc is not read");
            package = new Package(stream, "word");
            Xml = package.Xml(package.Main);
            // Docx, Docm, Dotx and Dotm follow each other in FormatType.
            ActualFormatType = FormatType.Docx + (package.MainType.Contains("template") ? 2 : 0) + (package.MainType.Contains("macroEnabled") ? 1 : 0);
        }

        // Each match of the text within a paragraph, as a selection of the run it starts in.
        public TextSelection[] FindAll(string given, bool caseSensitive, bool wholeWord)
        {
            string pattern = wholeWord ? @"\b" + Regex.Escape(given) + @"\b" : Regex.Escape(given);
            List<TextSelection> found = new List<TextSelection>();
            foreach (XElement paragraph in Xml.Descendants(W + "p"))
            {
                List<XElement> texts = paragraph.Descendants(W + "t").ToList();
                foreach (Match match in Regex.Matches(string.Concat(texts.Select(t => t.Value)), pattern, caseSensitive ? RegexOptions.None : RegexOptions.IgnoreCase))
                {
                    int position = match.Index;
                    // The selection is the whole run the match begins in, so setting its Text
                    // rewrites that run and leaves later runs alone, whereas DocIO's GetAsOneRange
                    // gives a range of exactly the matched text.
                    found.Add(new TextSelection(new WTextRange(this, texts.First(t => (position -= t.Value.Length) < 0).Parent)));
                }
            }
            return found.ToArray();
        }

        public void Save(string fileName)
        {
            using (FileStream stream = new FileStream(fileName, FileMode.Create))
                Save(stream, ActualFormatType);
        }

        // Writes the package in the format it was opened in.
        public void Save(Stream stream, FormatType formatType)
        {
            package.Set(package.Main, Xml);
            package.Save(stream);
        }

        public void Close()
        {
            package = null;
            Xml = null;
        }

        public void Dispose() => Close();

        internal Entity Wrap(XElement x)
        {
            switch (x?.Name.LocalName)
            {
                case null: return null;
                case "document": return new WSection(this, x);
                case "body":
                case "tc": return new WTextBody(this, x);
                case "p": return new WParagraph(this, x);
                case "r": return new WTextRange(this, x);
                case "bookmarkStart": return new BookmarkStart(this, x);
                case "bookmarkEnd": return new BookmarkEnd(this, x);
                default: return new TextBodyItem(this, x);
            }
        }

        internal static XElement Run(string text) => new XElement(W + "r", new XElement(W + "t", new XAttribute(XNamespace.Xml + "space", "preserve"), text));

        // Stores the image as a PNG part beside the main part and gives a run that shows it.
        internal XElement Picture(Image image)
        {
            int n = package.Parts.Count, slash = package.Main.LastIndexOf('/') + 1;
            MemoryStream png = new MemoryStream();
            image.Save(png, ImageFormat.Png);
            package.Parts[package.Main.Substring(0, slash) + "media/docgen" + n + ".png"] = png.ToArray();
            string rels = package.Main.Insert(slash, "_rels/") + ".rels";
            XDocument xml = package.Xml(rels);
            xml.Root.Add(new XElement(xml.Root.Name.Namespace + "Relationship", new XAttribute("Id", "rIdDocgen" + n),
                new XAttribute("Type", "http://schemas.openxmlformats.org/officeDocument/2006/relationships/image"), new XAttribute("Target", "media/docgen" + n + ".png")));
            package.Set(rels, xml);
            xml = package.Xml("[Content_Types].xml");
            if (!xml.Root.Elements().Any(e => (string)e.Attribute("Extension") == "png"))
                xml.Root.AddFirst(new XElement(xml.Root.Name.Namespace + "Default", new XAttribute("Extension", "png"), new XAttribute("ContentType", "image/png")));
            package.Set("[Content_Types].xml", xml);
            return new XElement(W + "r", XElement.Parse(string.Format(Drawing, image.Width * 9525L, image.Height * 9525L, n)));
        }

        internal IEnumerable<string> ParagraphTexts() => Xml.Descendants(W + "p").Select(p => string.Concat(p.Descendants(W + "t").Select(t => t.Value)));
    }

    // A view of one element of the main document part.
    public class Entity
    {
        internal readonly WordDocument Document;
        internal readonly XElement X;

        internal Entity(WordDocument document, XElement x)
        {
            Document = document;
            X = x;
        }

        public Entity Owner => Document.Wrap(X.Parent);

        public EntityCollection ChildEntities => this is WTextBody ? new BodyItemCollection(this) : new EntityCollection(this);

        /// <summary>
        /// Every entity but a paragraph, tables, runs and bookmarks included, reports Undefined
        /// here, whereas DocIO gives each kind its own EntityType value.
        /// </summary>
        public EntityType EntityType => X.Name == W + "p" ? EntityType.Paragraph : EntityType.Undefined;
    }

    // The child elements of an entity, properties (pPr, sectPr, ...) left out, or those of one name.
    public class EntityCollection : IEnumerable
    {
        readonly Entity owner;
        readonly string only;

        internal EntityCollection(Entity owner, string only = null)
        {
            this.owner = owner;
            this.only = only;
        }

        List<XElement> Items => owner.X.Elements().Where(x => only == null ? !x.Name.LocalName.EndsWith("Pr") : x.Name.LocalName == only).ToList();

        public int Count => Items.Count;

        public Entity this[int index] => owner.Document.Wrap(Items[index]);

        public int IndexOf(Entity entity) => Items.IndexOf(entity.X);

        public void RemoveAt(int index) => Items[index].Remove();

        public void Insert(int index, Entity entity)
        {
            List<XElement> items = Items;
            if (index < items.Count)
                items[index].AddBeforeSelf(entity.X);
            else
                owner.X.Add(entity.X);
        }

        public IEnumerator GetEnumerator() => Items.Select(owner.Document.Wrap).GetEnumerator();
    }

    public class BodyItemCollection : EntityCollection
    {
        internal BodyItemCollection(Entity owner) : base(owner) { }
    }

    public class ParagraphItem : Entity
    {
        internal ParagraphItem(WordDocument document, XElement x) : base(document, x) { }

        public WParagraph OwnerParagraph => (WParagraph)Document.Wrap(X.Ancestors(W + "p").FirstOrDefault());

        public WTextBody OwnerTextBody => (WTextBody)Document.Wrap(X.Ancestors().FirstOrDefault(a => a.Name == W + "body" || a.Name == W + "tc"));
    }

    public class TextBodyItem : ParagraphItem
    {
        internal TextBodyItem(WordDocument document, XElement x) : base(document, x) { }
    }

    public interface IWParagraph
    {
        EntityCollection Items { get; }
        void AppendBreak(BreakType type);
        void AppendPicture(Image image);
        void AppendText(string text);
    }

    public class WParagraph : TextBodyItem, IWParagraph
    {
        public WParagraph(WordDocument document) : base(document, new XElement(W + "p")) { }

        internal WParagraph(WordDocument document, XElement x) : base(document, x) { }

        public EntityCollection Items => ChildEntities;

        /// <summary>
        /// The type is not read: every call appends a plain w:br line break, whereas DocIO writes
        /// the break kind it is given.
        /// </summary>
        public void AppendBreak(BreakType type) => X.Add(new XElement(W + "r", new XElement(W + "br")));

        public void AppendPicture(Image image) => X.Add(Document.Picture(image));

        public void AppendText(string text) => X.Add(Run(text));
    }

    public class WTextRange : ParagraphItem
    {
        internal WTextRange(WordDocument document, XElement x) : base(document, x) { }

        public string Text
        {
            get => string.Concat(X.Elements(W + "t").Select(t => t.Value));
            set
            {
                X.Elements(W + "t").Remove();
                X.Add(Run(value).Elements());
            }
        }
    }

    public class WTextBody : Entity
    {
        internal WTextBody(WordDocument document, XElement x) : base(document, x) { }

        public List<WFormField> FormFields => X.Descendants(W + "ffData").Select(x => new WFormField(Document, x)).ToList();
    }

    public interface IWSection
    {
        WTextBody Body { get; }
        EntityCollection Paragraphs { get; }
    }

    // The document's one section, holding its body.
    public class WSection : Entity, IWSection
    {
        internal WSection(WordDocument document, XElement x) : base(document, x) { }

        public WTextBody Body => new WTextBody(Document, X.Element(W + "body"));

        public EntityCollection Paragraphs => new EntityCollection(Body, "p");
    }

    // A text form field, seen through its ffData element.
    public class WFormField : ParagraphItem
    {
        internal WFormField(WordDocument document, XElement x) : base(document, x) { }

        public string Name => (string)X.Element(W + "name")?.Attribute(W + "val");

        // Sets the field's result, the runs between its separate and end marks.
        public string Text
        {
            set
            {
                Func<XElement, string> mark = r => (string)r.Element(W + "fldChar")?.Attribute(W + "fldCharType");
                XElement separate = X.Parent.Parent.ElementsAfterSelf().First(r => mark(r) == "separate");
                separate.ElementsAfterSelf().TakeWhile(r => mark(r) != "end").Remove();
                separate.AddAfterSelf(Run(value));
            }
        }
    }

    public class BookmarkStart : ParagraphItem
    {
        public BookmarkStart(WordDocument document, string name)
            : base(document, new XElement(W + "bookmarkStart", new XAttribute(W + "id", Id(name)), new XAttribute(W + "name", name))) { }

        internal BookmarkStart(WordDocument document, XElement x) : base(document, x) { }

        // A new bookmark's id follows from its name, so that its start and end match.
        internal static int Id(string name) => name.GetHashCode() & 0xFFFFFF;
    }

    public class BookmarkEnd : ParagraphItem
    {
        public BookmarkEnd(WordDocument document, string name) : base(document, new XElement(W + "bookmarkEnd", new XAttribute(W + "id", BookmarkStart.Id(name)))) { }

        internal BookmarkEnd(WordDocument document, XElement x) : base(document, x) { }
    }

    public class Bookmark
    {
        internal Bookmark(BookmarkStart start, BookmarkEnd end)
        {
            BookmarkStart = start;
            BookmarkEnd = end;
        }

        public BookmarkStart BookmarkStart { get; }

        public BookmarkEnd BookmarkEnd { get; }
    }

    public class BookmarkCollection
    {
        readonly WordDocument document;

        internal BookmarkCollection(WordDocument document)
        {
            this.document = document;
        }

        public Bookmark FindByName(string name)
        {
            XElement start = document.Xml.Descendants(W + "bookmarkStart").FirstOrDefault(x => (string)x.Attribute(W + "name") == name);
            if (start == null)
                return null;
            XElement end = document.Xml.Descendants(W + "bookmarkEnd").FirstOrDefault(x => (string)x.Attribute(W + "id") == (string)start.Attribute(W + "id"));
            return new Bookmark(new BookmarkStart(document, start), new BookmarkEnd(document, end));
        }

        // Removes the bookmark's marks; what it held stays.
        public void Remove(Bookmark bookmark)
        {
            bookmark.BookmarkStart.X.Remove();
            bookmark.BookmarkEnd.X?.Remove();
        }
    }

    public class TextBodyPart
    {
        public List<TextBodyItem> BodyItems { get; } = new List<TextBodyItem>();
    }

    public class TextSelection
    {
        readonly WTextRange range;

        internal TextSelection(WTextRange range)
        {
            this.range = range;
        }

        // The run in which the match starts.
        public WTextRange GetAsOneRange() => range;
    }

    public class BookmarksNavigator
    {
        readonly WordDocument document;
        Bookmark current;

        public BookmarksNavigator(WordDocument document)
        {
            this.document = document;
        }

        XElement Start => current.BookmarkStart.X;

        XElement End => current.BookmarkEnd.X;

        public void MoveToBookmark(string name)
        {
            current = document.Bookmarks.FindByName(name) ?? throw new ArgumentException("The document has no bookmark " + name);
        }

        // Inserts the text at the start of the bookmark, inside it.
        public void InsertText(string text) => Start.AddAfterSelf(Run(text));

        // Inserts the paragraph after the one that holds the start of the bookmark.
        public void InsertParagraph(IWParagraph paragraph) => Start.Parent.AddAfterSelf(((Entity)paragraph).X);

        // Copies of what the bookmark holds: whole paragraphs, and the bookmarked part of a
        // paragraph as a paragraph of its own that remembers the one it came from.
        public TextBodyPart GetBookmarkContent()
        {
            TextBodyPart part = new TextBodyPart();
            XElement group = null;
            foreach (XElement x in Between())
                if (x.Name == W + "p" || x.Name == W + "tbl")
                    part.BodyItems.Add((TextBodyItem)document.Wrap(new XElement(x)));
                else
                {
                    if (group == null || group.Annotation<XElement>() != x.Parent)
                    {
                        group = new XElement(W + "p");
                        group.AddAnnotation(x.Parent);
                        part.BodyItems.Add(new WParagraph(document, group));
                    }
                    group.Add(new XElement(x));
                }
            return part;
        }

        // Replaces what the bookmark holds; a part of the paragraph of its start or end goes back
        // inline there, whole paragraphs after the paragraph of its start.
        public void ReplaceBookmarkContent(TextBodyPart part)
        {
            Between().ForEach(x => x.Remove());
            List<XElement> items = part.BodyItems.Select(item => item.X).ToList();
            if (items.Count > 0 && items[0].Annotation<XElement>() == Start.Parent)
            {
                Start.AddAfterSelf(items[0].Elements());
                items.RemoveAt(0);
            }
            if (items.Count > 0 && items.Last().Annotation<XElement>() == End.Parent)
            {
                End.AddBeforeSelf(items.Last().Elements());
                items.RemoveAt(items.Count - 1);
            }
            Start.Parent.AddAfterSelf(items);
        }

        public void ReplaceBookmarkContent(string text, bool saveFormatting)
        {
            List<XElement> removed = Between();
            removed.ForEach(x => x.Remove());
            XElement run = Run(text);
            if (saveFormatting)
                run.AddFirst(removed.SelectMany(x => x.DescendantsAndSelf(W + "rPr")).FirstOrDefault());
            Start.AddAfterSelf(run);
        }

        // The outermost elements between the start and the end of the bookmark, in document order.
        List<XElement> Between()
        {
            List<XElement> between = new List<XElement>();
            for (XElement at = Start; ;)
            {
                XElement next = at.ElementsAfterSelf().FirstOrDefault();
                if (next == null)
                {
                    at = at.Parent;
                    continue;
                }
                while (next != End && End.Ancestors().Contains(next))
                    next = next.Elements().First();
                if (next == End)
                    return between;
                if (!next.Name.LocalName.EndsWith("Pr"))
                    between.Add(next);
                at = next;
            }
        }
    }
}
