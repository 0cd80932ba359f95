/*
 * Fills a Word template held as base64 with field values and returns the result as base64 in the
 * template's own format. For each value, Generate_Word writes into a single bookmark, into the
 * range between two bookmarks via ReplaceBookmarkContent, or into a form field of the same name.
 * Any error in one of these steps is swallowed. With As_Faksimile set to "True", two named
 * bookmarks get a signature image and text instead, and paragraphs around a fixed search text are
 * removed afterwards. The PDF and Excel classes hold only empty constructors.
 */
using System.Collections.Generic;
using System;
using System.IO;
using WordDocument = Syncfusion.DocIO.DLS.WordDocument;
using FormatType = Syncfusion.DocIO.FormatType;
using BookmarksNavigator = Syncfusion.DocIO.DLS.BookmarksNavigator;
using ExcelEngine = Syncfusion.XlsIO.ExcelEngine;
using IWorkbook = Syncfusion.XlsIO.IWorkbook;
using Syncfusion.DocIO.DLS;
using Helper;

namespace DOCGEN.Klassen
{
    public class SyncFPDF
    {
        public SyncFPDF()
        {

        }
    }


    class SyndFExcel
    {
        public SyndFExcel()
        {
            
        }
    }


    public partial class SynFWord
    {

        public string Generate_Word(string base64, Model.clsDocData docdata)
        {

            MemoryStream stream = new MemoryStream(EncodeExtensions.DecodeBase642ByteArray(base64));
            // The template's format is detected on opening, and it is saved again in that format.
            WordDocument document = new WordDocument(stream, Syncfusion.DocIO.FormatType.Automatic);
            FormatType docformat = document.ActualFormatType;


            // The three checks below are independent, so a value with a begin bookmark and a field
            // name fills both. Only the signature branch skips the rest, through continue.
            foreach (Model.clsDocValue dv in docdata.DocValues)
            {

                //Replace single bookmark text
                if (dv.TMBeginn.ToString() != "" && dv.TMEnd.ToString() == "")
                {

                    try
                    {
                       
                        BookmarksNavigator bookmarksNavigator = new BookmarksNavigator(document);
                        // Only these two bookmarks get the signature paragraph, and only when
                        // As_Faksimile equals "True" exactly. Otherwise they fall through to the
                        // plain text insert.
                        if (dv.TMBeginn.ToString() == "TGEDKVornameNameLinksB99" || dv.TMBeginn.ToString() == "TGEDKVornameNameRechtsB99")
                        {
                            if (docdata.As_Faksimile == "True")
                            {

                                bookmarksNavigator.MoveToBookmark(dv.TMBeginn.ToString());

                                //Create a new paragraph to add it after the bookmark
                                IWParagraph paragraph = new WParagraph(document);
                                // The inserted paragraph reads: line break, signature image, line
                                // break, then the value text.
                                paragraph.AppendBreak(BreakType.LineBreak);
                                System.Drawing.Image signatureImage = System.Drawing.Image.FromFile("x:\\docdemo\\unterschriften\\signature1.png");

                                paragraph.AppendPicture(signatureImage);
                                signatureImage.Dispose();
                                paragraph.AppendBreak(BreakType.LineBreak);
                                paragraph.AppendText(dv.Value.ToString());

                                bookmarksNavigator.InsertParagraph(paragraph); // adding the image here.
                                continue;
                            }
                        }



                        // The value is placed at the bookmark position. Any error here is
                        // swallowed by the empty catch, so that value is simply skipped.
                        bookmarksNavigator.MoveToBookmark(dv.TMBeginn.ToString());
                        bookmarksNavigator.InsertText(dv.Value.ToString());
                       


                    }
                    catch { }
                }

                //Replace textbody_bookmark
                if (dv.TMBeginn.ToString() != "" && dv.TMEnd.ToString() != "")
                {

                    try
                    {

                       

                        ReplaceBookmarkContent(document, dv.TMBeginn.ToString(), dv.TMEnd.ToString(), dv.Value.ToString());
                    }
                    catch { }
                }

                //Replace Form Field
                if (dv.FieldName.ToString() != "")
                {

                    try
                    {
                        // Every text body of every section is scanned. The break leaves only the
                        // innermost loop, so at most the first matching field per text body is
                        // set, but matches in other bodies are set too.
                        foreach (WSection section in document.Sections)
                        {
                            //Replaces the form fields in section
                            foreach (WTextBody textBody in section.ChildEntities)
                                foreach (WFormField formField in textBody.FormFields)
                                {
                                    if (formField.Name == dv.FieldName.ToString())
                                    {
                                        formField.Text = dv.Value.ToString();

                                        break;
                                    }


                                }
                        }
                    }

                    catch { }
                }




            }

            //Faksimile löschen.
            if (docdata.As_Faksimile == "True")
            {

                // The arguments request a case-insensitive, whole-word search.
                foreach (TextSelection selection in document.FindAll("Example Bank", false, true))
                {
                    WTextRange textRange = selection.GetAsOneRange();
                    WTextBody body = textRange.OwnerParagraph.OwnerTextBody;
                    int index = body.ChildEntities.IndexOf(textRange.OwnerParagraph);
                    // An empty paragraph just before the hit's paragraph is removed, and index is
                    // decremented so it still points at the hit's paragraph. For example, a hit at
                    // 5 with an empty paragraph at 4 leaves the hit at 4.
                    if (index > 0 && body.ChildEntities[index - 1] is WParagraph && (body.ChildEntities[index - 1] as WParagraph).Items.Count == 0)
                        body.ChildEntities.RemoveAt(--index);
                    // If the next item is an empty paragraph, the four items after the hit's
                    // paragraph are removed whatever they contain. Each removal shifts the next
                    // item into index + 1, and removals past the end fail silently.
                    if (index + 1 < body.ChildEntities.Count && body.ChildEntities[index + 1] is WParagraph && (body.ChildEntities[index + 1] as WParagraph).Items.Count == 0)
                        for (int i = 0; i < 4; i++)
                        {
                            try
                            {
                                body.ChildEntities.RemoveAt(index + 1);
                            }
                            catch { }
                        }
                }

            }




            try
            {
                // A copy is also written to a fixed file. A failure there is ignored and does not
                // stop the return.
                document.Save("x:\\docdemo\\unterschriften\\gaga.docx");
            }
            catch { }

            MemoryStream result = new MemoryStream();
            // Saved in the format detected on opening, so a .doc template comes back as .doc.
            document.Save(result, docformat);
            document.Close();

            return System.Convert.ToBase64String(result.ToArray());
        }

        /// <summary>
        /// Does nothing for an empty name or a bookmark not found in the document. Otherwise it
        /// passes each body item of the bookmark's content, with the find and replace strings, to
        /// IterateTextBody, then writes that content back over the bookmark.
        /// </summary>
        public static void ReplaceBookmarkText(WordDocument document, string bookmarkName, string textToFind, string textToReplace)
        {
            if (string.IsNullOrEmpty(bookmarkName))
                return;

            //Find the bookmark name in the document. If it exists, then return the bookmark.
            Bookmark bookmark = document.Bookmarks.FindByName(bookmarkName);

            if (bookmark != null)
            {
                BookmarksNavigator navigator = new BookmarksNavigator(document);
                navigator.MoveToBookmark(bookmarkName);
                TextBodyPart textBodyPart = navigator.GetBookmarkContent();
                foreach (TextBodyItem item in textBodyPart.BodyItems)
                {
                    IterateTextBody(item, textToFind, textToReplace);
                }
                navigator.ReplaceBookmarkContent(textBodyPart);


            }

        }

        /// <summary>
        /// Writes text into the span between two existing bookmarks without touching either
        /// bookmark. A temporary bookmark starts just after bookmark1 ends and ends just before
        /// bookmark2 starts. Its content is replaced with formatting kept (second argument true),
        /// and the temporary bookmark is then removed. A missing bookmark makes FindByName return
        /// null, and the property access after it throws.
        /// </summary>
        public void ReplaceBookmarkContent(WordDocument document, string bookmark1, string bookmark2, string replacementContent)
        {
            // Create a temp bookmark for storing the selection between 2 bookmarks
            string temp = "tempBookmark";

            Bookmark start = document.Bookmarks.FindByName(bookmark1);
            WParagraph startPara = start.BookmarkEnd.OwnerParagraph;
            int startIndex = startPara.Items.IndexOf(start.BookmarkEnd);
            BookmarkStart startBookmark = new BookmarkStart(document, temp);
            startPara.ChildEntities.Insert(startIndex + 1, startBookmark);

            Bookmark end = document.Bookmarks.FindByName(bookmark2);
            WParagraph endPara = end.BookmarkStart.OwnerParagraph;
            startIndex = endPara.Items.IndexOf(end.BookmarkStart);
            BookmarkEnd endBookmark = new BookmarkEnd(document, temp);
            endPara.ChildEntities.Insert(startIndex, endBookmark);

            BookmarksNavigator navigator = new BookmarksNavigator(document);

            navigator.MoveToBookmark(temp);
            navigator.ReplaceBookmarkContent(replacementContent, true);

            Bookmark tempBookmark = document.Bookmarks.FindByName(temp);
            document.Bookmarks.Remove(tempBookmark);



        }


        /// <summary>
        /// Removes empty paragraphs from a section body. blockCount walks all body items, while
        /// lineCount counts only paragraphs, because Paragraphs.RemoveAt uses paragraph positions.
        /// After a removal neither counter advances, since the next item has moved into the same
        /// place. Example: [empty paragraph, table, text paragraph] removes paragraph 0, then steps
        /// past the table and the text paragraph.
        /// </summary>
        private void RemoveEmptyParagraph(IWSection curSection)
        {
            int blockCount = 0;
            int lineCount = 0;

            while (blockCount < curSection.Body.ChildEntities.Count)
            {
                BodyItemCollection bodyItem = curSection.Body.ChildEntities as BodyItemCollection;
                if (bodyItem[blockCount].EntityType == EntityType.Paragraph)
                {
                    if ((bodyItem[blockCount] as IWParagraph).Items.Count == 0)
                    {
                        curSection.Paragraphs.RemoveAt(lineCount);
                    }
                    else
                    {
                        lineCount++;
                        blockCount++;
                    }
                }
                else
                {
                    blockCount++;
                }
            }
        }


        /// <summary>
        /// Walks the owner chain up from a bookmark start and returns the first WSection, or null
        /// if the chain ends before one.
        /// </summary>
        private static Entity GetOwnerEntity(BookmarkStart bookmarkStart)
        {
            Entity entity = bookmarkStart.Owner;

            while (!(entity is WSection))
            {
                if (entity == null)
                    break;

                entity = entity.Owner;
            }

            return entity;
        }

        /// <summary>
        /// Returns a new Bitmap of the given size and leaves the source image as it is. The caller
        /// must dispose the result.
        /// </summary>
        public System.Drawing.Image resizeImage(System.Drawing.Image imgToResize, System.Drawing.Size size)
        {
            //Create a new Bitmap image
            System.Drawing.Bitmap b = new System.Drawing.Bitmap(imgToResize, size);

            return b;

        }



    }
}
