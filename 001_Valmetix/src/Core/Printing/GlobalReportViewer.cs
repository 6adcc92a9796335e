/*
 * Holds one shared static IReportViewer through which PDF files are opened by path.
 */
namespace Valmetix.Core.Printing
{
    public interface IReportViewer
    {
        void openPDF(string filePath);
    }

    public class GlobalReportViewer
    {
        public static IReportViewer Viewer;
    }
}
