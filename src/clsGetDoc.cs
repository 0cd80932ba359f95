/*
 * Loads stored documents and returns them as base64, converted to PDF where needed. If no type is
 * stored, GetDoc detects one by trying to open the content as Word, then Excel, then PDF.
 * GetDocAsPDF branches on the type's first letter and converts Word or Excel content with
 * Syncfusion converters. The constructor registers the Syncfusion license. Failures in detection
 * or conversion come back as an empty string.
 */
using System;
using System.IO;
using Syncfusion.DocIO;
using Syncfusion.DocIO.DLS;
using Syncfusion.Pdf.Parsing;
using Syncfusion.XlsIO;
using Syncfusion.XlsIO.Implementation;
using Syncfusion.Licensing;
using Syncfusion.DocToPDFConverter;
using Syncfusion.ExcelToPdfConverter;

using Syncfusion.Pdf;
using NLog;
using Helper;

namespace DOCGEN
{
    public class clsGetDoc
    {
        string connectionstring = "";
        public clsGetDoc(string Connectionstring)
        {
            connectionstring = Connectionstring;
            Lic();
        }

        public void Lic()
        {
            Syncfusion.Licensing.SyncfusionLicenseProvider.RegisterLicense("YOUR-SYNCFUSION-LICENSE-KEY");
        }

        private static readonly NLog.Logger Logger = NLog.LogManager.GetCurrentClassLogger();

        /// <summary>
        /// Reads a file from disk and detects its kind in the same Word, Excel, PDF order as
        /// Get_FileType. It returns a full name instead of a letter, or an empty string if no
        /// format opens it.
        /// </summary>
        public string test_filetype(string filename)
        {
            string b64 = this.ConvertFileToBase64(filename);

            // Each probe gets its own stream, since an open attempt can move or consume a stream.
            MemoryStream wordstream = new MemoryStream(Convert.FromBase64String(b64));
           
            MemoryStream excelstream = new MemoryStream(Convert.FromBase64String(b64));

            try
            {
                if (this.Is_WordDocument(wordstream))
                {
                    return "Word";
                }

                if (this.Is_ExcelDocument(excelstream))
                {
                    return "Excel";
                }

                if (this.Is_PDFDocument(b64))
                {
                    return "PDF";
                }
            }
            catch { return ""; }
            finally {

                wordstream.Dispose();
                excelstream.Dispose();   

            }
             
            return  "";
        }


        /// <summary>
        /// Returns W, X or P, the letters GetDocAsPDF switches on. Word is tried first, so content
        /// that opens as Word is never reported as Excel or PDF. Content that matches nothing gives
        /// an empty string.
        /// </summary>
        public string Get_FileType(string b64)
        {
            MemoryStream wordstream = new MemoryStream(Convert.FromBase64String(b64));
            
            MemoryStream excelstream = new MemoryStream(Convert.FromBase64String(b64));

            try
            {
                if (this.Is_WordDocument(wordstream))
                {
                    return "W";
                }

                if (this.Is_ExcelDocument(excelstream))
                {
                    return "X";
                }

                if (this.Is_PDFDocument(b64))
                {
                    return "P";
                }

            }
            catch { return ""; } finally {
                wordstream.Dispose();   
                excelstream.Dispose();
            }
            return "";
        }

        public string GetDocAsPDF(string Docid)
        {
            // Any exception, including a failed lookup or conversion, yields an empty string
            // instead of propagating.
            try
            {
                Model.clsdok dok = GetDoc(Docid);

                if (!string.IsNullOrWhiteSpace(dok.doktype))
                {
                    // Only the first letter counts, so a stored type such as "DOCX" takes the D
                    // branch and "XLSX" the X branch.
                    switch (dok.doktype.ToUpper().Substring(0, 1))
                    {
                        case "D":
                        case "W":
                           
                            return this.Convert_Word_To_PDF(dok.dokument.ToString());

                            
                        case "X":
                            return this.Convert_Excel_To_PDF(dok.dokument.ToString());

                        case "P": 
                            return dok.dokument.ToString();
                           
                        default:
                            return "";

                    }
                }
                else
                {
                    return "";
                }
                


            
            }catch { return ""; }
          
        }

        

        public Model.clsdok GetDoc(string Docid)
        {

            EDOKA_Database.EDOKA_DB db = new EDOKA_Database.EDOKA_DB(connectionstring);
            Model.clsdok dok = db.GetDocumentAsBase64(Docid);
               
            // Detection runs only when the stored type is exactly the empty string. A null type
            // skips it, and GetDocAsPDF then returns an empty string.
            if (dok.doktype == "")
            {
                dok.doktype = Get_FileType(dok.dokument);

            }
           
            return dok;
        }

        public string ConvertFileToBase64(string fileName)
        {
            string base64Text ="";
            using (FileStream fileStream = new FileStream(fileName, FileMode.Open))
            {
                // The whole file is read in one call. The length is cast to int, so a file larger
                // than int.MaxValue bytes makes Convert.ToInt32 throw.
                base64Text = Convert.ToBase64String(new BinaryReader(fileStream).ReadBytes(Convert.ToInt32(fileStream.Length)));
                fileStream.Close();
            }
            return base64Text;
        }


        /// <summary>
        /// A stream counts as Word when DocIO opens it with format detection. Any exception means
        /// no, and the document is disposed in every case.
        /// </summary>
        bool Is_WordDocument(MemoryStream stream)
        {
            
            WordDocument wordDocument = new WordDocument();
            
            try
            {
                //Opens the Word document
                wordDocument.Open(stream, Syncfusion.DocIO.FormatType.Automatic);
                return true;
            }
            catch
            {
                return false;
            }
            finally
            {
                wordDocument.Dispose();

            }

        }

        /// <summary>
        /// A stream counts as Excel when XlsIO opens it as a workbook. The engine is disposed
        /// either way.
        /// </summary>
        bool Is_ExcelDocument(MemoryStream stream)
        {
            ExcelEngine excelEngine = new ExcelEngine();
            IApplication application = excelEngine.Excel;

            try
            {
                application.Workbooks.Open(stream);
                return true;
            }
            catch
            {
                return false;
            }
            finally { 
                excelEngine.Dispose();
            }
        }

        /// <summary>
        /// Decodes the base64 again and treats the content as PDF when PdfLoadedDocument parses it.
        /// </summary>
        bool Is_PDFDocument(string b64)
        {
            
            try
            {
                //Load the PDF document
                PdfLoadedDocument ldoc = new PdfLoadedDocument(EncodeExtensions.DecodeBase642ByteArray(b64));
                ldoc.Dispose();
                return true;
            }
            catch
            {
                return false;
            }

        }

        /// <summary>
        /// Takes base64 Word content, renders it with DocToPDFConverter and returns the PDF bytes
        /// as base64.
        /// </summary>
        string Convert_Word_To_PDF(string document)
        {
            //Load an existing Word document
            MemoryStream stream = new MemoryStream(System.Convert.FromBase64String(document));
            WordDocument wordDocument = new WordDocument(stream, Syncfusion.DocIO.FormatType.Automatic);

            //Instantiation of DocToPDFConverter
            using (DocToPDFConverter converter = new DocToPDFConverter())
            {
                //Convert Word document into PDF document
                using (PdfDocument pdfDocument = converter.ConvertToPDF(wordDocument))
                {
                    //Saving the PDF to the MemoryStream
                    MemoryStream mstream = new MemoryStream();
                    pdfDocument.Save(mstream);

                    return System.Convert.ToBase64String(mstream.ToArray());



                }
            }

        }

        /// <summary>
        /// Converts base64 Excel content to base64 PDF via ExcelToPdfConverter.
        /// </summary>
        string Convert_Excel_To_PDF(string document)
        {
            //Load an existing workbook
            MemoryStream stream = new MemoryStream(System.Convert.FromBase64String(document));
            // The workbook lives inside the engine, so the conversion must finish before this
            // using block disposes the engine.
            using (ExcelEngine excelEngine = new ExcelEngine())
            {
                IWorkbook workbook = excelEngine.Excel.Workbooks.Open(stream);

                //Instantiation of ExcelToPdfConverter
                using (ExcelToPdfConverter converter = new ExcelToPdfConverter(workbook))
                {
                    //Convert the workbook into PDF document
                    using (PdfDocument pdfDocument = converter.Convert())
                    {
                        //Saving the PDF to the MemoryStream
                        MemoryStream mstream = new MemoryStream();
                        pdfDocument.Save(mstream);

                        return System.Convert.ToBase64String(mstream.ToArray());
                    }
                }
            }
        }
    }
}
