/*
 * Builds single-page PDF reports with PdfSharpCore: an immittance report with tympanograms and a
 * reflex grid, and an audiogram report with charts and a threshold table. Each report is saved
 * under a free file name, and its path is returned. Both generators pick a font, then draw the
 * title, patient rows, an optional logo and address, their body, an optional comment and a footer.
 * They place blocks by advancing a running vertical position in points. OxyPlot charts go through
 * DrawPlot, which exports each to a temporary PDF and draws it as a form. showPDF opens a saved
 * file in the registered viewer or through the OS shell.
 */
using Valmetix.LocalDataStorage;
using Valmetix.Strings.Core;
using Dorvera.CommunicationLayer;
using OxyPlot;
using OxyPlot.Axes;
using PdfSharpCore.Drawing;
using PdfSharpCore.Drawing.Layout;
using PdfSharpCore.Pdf;
using System;
using System.Collections.Generic;
using System.Data;
using System.Diagnostics;
using System.IO;
using System.Linq;

namespace Valmetix
{
    internal class ReportPDF
    {
        #region PDF-Stuff
        /// <summary>
        /// All text is drawn with this explicit left alignment: the formatter's overload without
        /// one justifies each line across its box and fails on a line break.
        /// </summary>
        static readonly TextFormatAlignment allTextLeftAligned = new TextFormatAlignment { Horizontal = XParagraphAlignment.Left };

        /// <summary>
        /// Draws a grid whose first row holds the column names and whose later rows each hold one
        /// DataTable row. Cells are 15 points high and share a 500-point width; for example, 8
        /// columns get integer width 62, so the grid is 496 wide. The table needs at least one
        /// column, since the width is divided by the column count.
        /// </summary>
        private static void drawTable(DataTable table, XGraphics graph, int tab_x, int tab_y, XFont font)
        {
            XTextFormatter formatter = new XTextFormatter(graph);
            XPen pen = new XPen(XPens.Black.Color);
            pen.Width = 0.5;
            int cell_width = 500 / table.Columns.Count;
            int cell_height = 15;

            int ctr_y = tab_y;
            // Runs Rows.Count + 1 times: pass 0 draws the header, and pass n draws data row n - 1.
            for (int row = 0; row <= table.Rows.Count; row++)
            {
                // draw horizontal line above row
                graph.DrawLine(pen, tab_x, ctr_y, tab_x + table.Columns.Count * cell_width, ctr_y);
                // Declared outside the loop so it equals Columns.Count afterwards, which puts the
                // closing vertical line on the grid's right edge.
                int col;
                for (col = 0; col < table.Columns.Count; col++)
                {
                    object o = row > 0 ? table.Rows[row - 1].ItemArray[col] : table.Columns[col].ColumnName;
                    var cell_content = o != null ? o.ToString() : string.Empty;
                    // draw cell content
                    XRect xr = new XRect(tab_x + 2 + col * cell_width, ctr_y, cell_width, cell_height);
                    formatter.DrawString(cell_content, font, XBrushes.Black, xr, allTextLeftAligned);
                    // draw vertical line before cell
                    graph.DrawLine(pen, tab_x + col * cell_width, ctr_y, tab_x + col * cell_width, ctr_y + cell_height);
                }
                //draw line after row
                graph.DrawLine(pen, tab_x + col * cell_width, ctr_y, tab_x + col * cell_width, ctr_y + cell_height);
                ctr_y += cell_height;
            }
            // finally draw bottom border of table
            graph.DrawLine(pen, tab_x, ctr_y, tab_x + table.Columns.Count * cell_width, ctr_y);
        }

        /// <summary>
        /// Exports the model to a temporary PDF of export_width by export_height, then scales that
        /// page into the target rectangle. For example, a 300 export drawn at 225 shrinks text and
        /// lines to 75%, so the export size controls their relative size on the page.
        /// </summary>
        public static void DrawPlot(PlotModel model, XGraphics graph, int x, int y, int width, int height, int export_width = 300, int export_height = 300)
        {
            var fileName = Path.GetTempFileName();
            var pe = new PdfExporter { Width = export_width, Height = export_height };
            // The stream is closed before the temporary file is read and deleted below.
            using (var stream = File.OpenWrite(fileName)) pe.Export(model, stream);

            //draw svg
            graph.DrawImage(XPdfForm.FromFile(fileName), new XRect(x, y, width, height));

            // Deleted only after DrawImage has used the form loaded from this file.
            File.Delete(fileName);
        }

        /// <summary>
        /// Appends a colon unless one is already there: "Date" becomes "Date:", and "Date:" stays
        /// as is.
        /// </summary>
        static string Dottify(string input)
        {
            string output = input;
            if (output.EndsWith(":")) return output;
            output += ":";
            return output;
        }
        #endregion

        /// <summary>
        /// Expects curves to hold at least two entries, with index 0 as left and 1 as right, and
        /// reflexTableRows to hold at least two rows. The PDF is saved before its path is returned.
        /// </summary>
        public static string GenerateImmittanceReport(Tympanogram[] curves, IList<ReflexTableRow> reflexTableRows, ValmetixPatient patient, DateTime timestamp, CommonSettings settings, string comment)
        {
            // initialize pdf output
            var pdfFontNames = new string[] { "Calibri", "OpenSans", "Arial" };
            string pdfFont = string.Empty;
            // Takes the first candidate whose resolved family name contains the candidate name,
            // ignoring case, so substituted fonts are skipped; if none match, pdfFont stays empty.
            foreach (var pdfFontName in pdfFontNames)
            {
                var testFont = new XFont(pdfFontName, 10);
                if (testFont.FontFamily.Name.ToLower().Contains(pdfFontName.ToLower()))
                {
                    pdfFont = pdfFontName;
                    break;
                }
            }
            XFont head_font = new XFont(pdfFont, 20, XFontStyle.Bold);
            XFont subhead_font = new XFont(pdfFont, 16, XFontStyle.Bold);
            XFont text_font = new XFont(pdfFont, 12);
            XFont smallText_font = new XFont(pdfFont, 10);
            PdfDocument pdf = new PdfDocument();
            PdfPage page1 = pdf.AddPage();
            XGraphics graph = XGraphics.FromPdfPage(page1);
            XTextFormatter formatter = new XTextFormatter(graph);
            XRect xr = new XRect();
            pdf.Info.Title = "Immittance Report";
            pdf.Info.Author = StorageHelper.GetSoftwareNameVersion(true);


            int x_margin = 50;
            // y_ctr is the top of the next block in points from the page top; each block advances
            // it.
            int y_ctr = 25;
            // reportTitle
            var reportTitle = string.IsNullOrWhiteSpace(settings.CustomerReportTitle) ? Texts.nanoTympImmittanceReport : settings.CustomerReportTitle;
            xr = new XRect(x_margin, y_ctr, page1.Width, page1.Height);
            formatter.DrawString(reportTitle, head_font, XBrushes.Black, xr, allTextLeftAligned);
            y_ctr += 30;

            // report date and patient info
            var patientInfos = new List<Tuple<string, string>>();
            patientInfos.Add(new Tuple<string, string>(Dottify(Texts.ReportDate), timestamp.ToShortDateString()));
            // Without a patient only the report-date row is drawn. The last name gets its own row
            // with an empty label so it sits under the first name.
            if (patient != null)
            {
                patientInfos.Add(new Tuple<string, string>(Dottify(Texts.Patient), patient.Firstname));
                patientInfos.Add(new Tuple<string, string>(string.Empty, patient.Lastname));
                patientInfos.Add(new Tuple<string, string>(Dottify(Texts.DoB), patient.DateOfBirth.ToShortDateString()));
            }
            // Each row is 15 points high: label at the margin, value 100 points to its right.
            foreach (var t in patientInfos)
            {
                xr = new XRect(x_margin, y_ctr, 200, 15);
                formatter.DrawString(t.Item1, text_font, XBrushes.Black, xr, allTextLeftAligned);
                xr = new XRect(x_margin + 100, y_ctr, page1.Width - x_margin - 100, 15);
                formatter.DrawString(t.Item2, text_font, XBrushes.Black, xr, allTextLeftAligned);
                y_ctr += 15;
            }

            y_ctr += 15;

            // imageY stacks the logo and address in a right-hand column independent of y_ctr,
            // starting 30 points from the top.
            int imageY = 30;
            double imageWidth = 125;
            if (File.Exists(settings.CustomerReportLogoPath))
            {
                // draw logo
                var logo = XImage.FromFile(settings.CustomerReportLogoPath);
                // Fits the logo into a 125×125 box and keeps its aspect ratio. For example, a
                // 500×250 logo gets scale 0.25, is drawn 125×62.5, and moves imageY from 30 to
                // 102.
                var scale = Math.Min(imageWidth / logo.PixelWidth, imageWidth / logo.PixelHeight);
                graph.DrawImage(logo, page1.Width - imageWidth - x_margin, imageY, logo.PixelWidth * scale, logo.PixelHeight * scale);
                imageY += (int)(logo.PixelHeight * scale) + 10;
                logo.Dispose();
            }

            if (!string.IsNullOrWhiteSpace(settings.CustomerReportAddress))
            {
                // draw address
                xr = new XRect(page1.Width - imageWidth - x_margin, imageY, 200, page1.Height);
                formatter.DrawString(settings.CustomerReportAddress, smallText_font, XBrushes.Black, xr, allTextLeftAligned);
                // Reserves 11 points per line after the first. For example, a three-line address
                // adds 22.
                imageY += 11 * (settings.CustomerReportAddress.Split(new string[] { Environment.NewLine }, StringSplitOptions.None).Length - 1);
            }

            //make sure our y_ctr is below the logo and the address
            y_ctr = Math.Max(y_ctr, imageY);


            // Tympanograms
            xr = new XRect(x_margin, y_ctr, 200, 30);
            formatter.DrawString(Texts.Tympanograms, subhead_font, XBrushes.Black, xr, allTextLeftAligned);
            y_ctr += 30;

            int chart_width = 225;
            int chart_height = 270;
            int local_y = y_ctr;

            // Pass 0 is the left curve and pass 1 the right. The (1 - i) factor puts the left
            // chart in the column offset by chart_height (270) and the right one at the margin.
            // Each plot is drawn square at chart_width (225).
            for (int i = 0; i < 2; i++)
            {
                local_y = y_ctr;
                //draw tympanogram chart
                PlotModel model = new PlotModel();
                Charting.DrawTympChart(model, curves[i], Phase.Finished);
                DrawPlot(model, graph, x_margin + (1 - i) * chart_height, local_y, chart_width, chart_width, 300, 300);
                xr = new XRect(x_margin + 35 + (1 - i) * chart_height, local_y + 10, 200, 15);
                formatter.DrawString(i == 0 ? Texts.Left : Texts.Right, smallText_font, XBrushes.Black, xr, allTextLeftAligned);
                // The value rows start 5 points inside the chart's bottom edge.
                local_y += (chart_width - 5);

                var rows = new List<Tuple<string, string>>();
                rows.Add(new Tuple<string, string>(Texts.ECV, TympHelper.GetEcvText(curves[i])));
                rows.Add(new Tuple<string, string>(Texts.Peak, TympHelper.GetPeakText(curves[i])));
                rows.Add(new Tuple<string, string>(Texts.ProbeTone, TympHelper.GetProbetoneText(curves[i])));
                rows.Add(new Tuple<string, string>(Texts.Pressure, TympHelper.GetPressureText(curves[i])));
                // ECV, peak, probe tone and pressure rows are stacked below each chart, 15 points
                // apart.
                foreach (var t in rows)
                {
                    xr = new XRect(x_margin + 25 + (1 - i) * chart_height, local_y, 200, 15);
                    formatter.DrawString(t.Item1, text_font, XBrushes.Black, xr, allTextLeftAligned);
                    xr = new XRect(x_margin + (1 - i) * chart_height + 100, local_y, page1.Width - x_margin - 100, 15);
                    formatter.DrawString(t.Item2, text_font, XBrushes.Black, xr, allTextLeftAligned);
                    local_y += 15;
                }
            }
            // Both columns advance by the same amount, so the last pass's local_y marks the bottom
            // of both.
            y_ctr = local_y + 10;

            // headline Reflexes
            if (!(!string.IsNullOrWhiteSpace(comment) && !string.IsNullOrWhiteSpace(settings.CustomerReportFooter) && page1.Height.Millimeter <= 280) || (y_ctr < 470))
            {
                y_ctr = y_ctr + 15;
            }
            xr = new XRect(x_margin, y_ctr, 200, 30);
            formatter.DrawString(Texts.Reflexes, subhead_font, XBrushes.Black, xr, allTextLeftAligned);
            // The ear labels, values and mini charts below are placed at fixed offsets from this
            // y_ctr.
            y_ctr += 3;

            // earlabels
            int indent = x_margin + 25;
            {
                // The offsets +25 and +90 line the ear labels up with the first and second rows of
                // reflex values.
                xr = new XRect(indent, y_ctr + 25, 200, 30);
                formatter.DrawString(reflexTableRows[0].earText, text_font, XBrushes.Black, xr, allTextLeftAligned);
                xr = new XRect(indent, y_ctr + 90, 200, 30);
                formatter.DrawString(reflexTableRows[1].earText, text_font, XBrushes.Black, xr, allTextLeftAligned);
            }

            // Frequency columns start 95 points to the right of the ear labels.
            indent += 95;

            //draw reflex stuff
            for (int i = 0; i < Global.reflexFrequencies.Length; i++)
            {
                // Each reflex frequency is a column 80 points wide. Its label is at +0, the first
                // row's value at +20 and chart at +30, and the second row's value at +90 and chart
                // at +100. FormattedGetter and GetTrace take the column index here.
                xr = new XRect(indent + (i * 80), y_ctr, 200, 30);
                formatter.DrawString(Freqs.GetText(Global.reflexFrequencies[i]), text_font, XBrushes.Black, xr, allTextLeftAligned);
                xr = new XRect(indent + (i * 80), y_ctr + 20, 200, 30);
                formatter.DrawString(reflexTableRows[0].FormattedGetter(i), text_font, XBrushes.Black, xr, allTextLeftAligned);

                //draw chart
                {
                    var thisModel = new PlotModel();
                    Charting.DrawSimpleReflex(thisModel, reflexTableRows[0].GetTrace(i));
                    // Mini charts are exported at 75 and drawn at 60, so their content shrinks to
                    // 80%.
                    DrawPlot(thisModel, graph, indent - 15 + (i * 80), y_ctr + 30, 60, 60, 75, 75);
                }

                xr = new XRect(indent + (i * 80), y_ctr + 90, 200, 30);
                formatter.DrawString(reflexTableRows[1].FormattedGetter(i), text_font, XBrushes.Black, xr, allTextLeftAligned);

                //draw chart
                {
                    var thisModel = new PlotModel();
                    Charting.DrawSimpleReflex(thisModel, reflexTableRows[1].GetTrace(i));
                    DrawPlot(thisModel, graph, indent - 15 + (i * 80), y_ctr + 100, 60, 60, 75, 75);
                }
            }
            // 160 covers the reflex block, since the second row's chart ends at +100 + 60.
            y_ctr += 160;

            //draw comment if one was given
            if (!string.IsNullOrWhiteSpace(comment))
            {
                xr = new XRect(x_margin, y_ctr, 200, 30);
                formatter.DrawString(Texts.Comment, subhead_font, XBrushes.Black, xr, allTextLeftAligned);
                y_ctr += 25;
                // The comment gets a box the page width minus both margins, 150 points high.
                xr = new XRect(x_margin, y_ctr, page1.Width - (2 * x_margin), 150);
                formatter.DrawString(comment, text_font, XBrushes.Black, xr, allTextLeftAligned);
            }

            // footer
            xr = new XRect(x_margin, page1.Height - 70, page1.Width, 40);
            formatter.DrawString(settings.CustomerReportFooter, smallText_font, XBrushes.Black, xr, allTextLeftAligned);
            xr = new XRect(x_margin, page1.Height - 35, page1.Width, 15);
            formatter.DrawString(DateTime.Now.ToShortDateString() + " - " + StorageHelper.GetSoftwareNameVersion(true), smallText_font, XBrushes.Gray, xr, allTextLeftAligned);

            // The name is resolved right before saving, so the free-name check reflects the files
            // present at that moment.
            var fullFilename = GetFullReportFileNameWithPath(patient, settings);
            pdf.Save(fullFilename);
            return fullFilename;
        }

        /// <summary>
        /// Expects audioThresholds to hold at least two entries, with index 0 as left and 1 as
        /// right. Every entry also becomes a row of the threshold table.
        /// </summary>
        public static string GenerateAudiogramReport(IList<AudioTableRow> audioThresholds, ValmetixPatient patient, DateTime timestamp, CommonSettings settings, string comment)
        {
            // initialize pdf output
            var pdfFontNames = new string[] { "Calibri", "OpenSans", "Arial" };
            string pdfFont = string.Empty;
            foreach (var pdfFontName in pdfFontNames)
            {
                var testFont = new XFont(pdfFontName, 10);
                if (testFont.FontFamily.Name.ToLower().Contains(pdfFontName.ToLower()))
                {
                    pdfFont = pdfFontName;
                    break;
                }
            }
            XFont head_font = new XFont(pdfFont, 20, XFontStyle.Bold);
            XFont subhead_font = new XFont(pdfFont, 16, XFontStyle.Bold);
            XFont text_font = new XFont(pdfFont, 12);
            XFont smallText_font = new XFont(pdfFont, 10);
            PdfDocument pdf = new PdfDocument();
            PdfPage page1 = pdf.AddPage();
            XGraphics graph = XGraphics.FromPdfPage(page1);
            XTextFormatter formatter = new XTextFormatter(graph);
            XRect xr = new XRect();
            pdf.Info.Title = Texts.nanoAudioReport;

            int x_margin = 50;
            int y_ctr = 25;
            // reportTitle
            xr = new XRect(x_margin, y_ctr, page1.Width, page1.Height);
            formatter.DrawString(Texts.nanoAudioReport, head_font, XBrushes.Black, xr, allTextLeftAligned);
            y_ctr += 30;

            // report date and patient info
            var patientInfos = new List<Tuple<string, string>>();
            patientInfos.Add(new Tuple<string, string>(Dottify(Texts.ReportDate), timestamp.ToShortDateString()));
            if (patient != null)
            {
                patientInfos.Add(new Tuple<string, string>(Dottify(Texts.Patient), patient.Firstname));
                patientInfos.Add(new Tuple<string, string>(string.Empty, patient.Lastname));
                patientInfos.Add(new Tuple<string, string>(Dottify(Texts.DoB), patient.DateOfBirth.ToShortDateString()));
            }
            foreach (var t in patientInfos)
            {
                xr = new XRect(x_margin, y_ctr, 200, 15);
                formatter.DrawString(t.Item1, text_font, XBrushes.Black, xr, allTextLeftAligned);
                xr = new XRect(x_margin + 100, y_ctr, page1.Width - x_margin - 100, 15);
                formatter.DrawString(t.Item2, text_font, XBrushes.Black, xr, allTextLeftAligned);
                y_ctr += 15;
            }

            y_ctr += 15;

            int imageY = 30;
            double imageWidth = 125;
            if (File.Exists(settings.CustomerReportLogoPath))
            {
                // draw logo
                var logo = XImage.FromFile(settings.CustomerReportLogoPath);
                var scale = Math.Min(imageWidth / logo.PixelWidth, imageWidth / logo.PixelHeight);
                graph.DrawImage(logo, page1.Width - imageWidth - x_margin, imageY, logo.PixelWidth * scale, logo.PixelHeight * scale);
                imageY += (int)(logo.PixelHeight * scale) + 10;
                logo.Dispose();
            }

            if (!string.IsNullOrWhiteSpace(settings.CustomerReportAddress))
            {
                // draw address
                xr = new XRect(page1.Width - imageWidth - x_margin, imageY, 200, page1.Height);
                formatter.DrawString(settings.CustomerReportAddress, smallText_font, XBrushes.Black, xr, allTextLeftAligned);
                imageY += 11 * (settings.CustomerReportAddress.Split(new string[] { Environment.NewLine }, StringSplitOptions.None).Length - 1);
            }

            //make sure our y_ctr is below the logo and the address
            y_ctr = Math.Max(y_ctr, imageY);


            // Thresholds
            xr = new XRect(x_margin, y_ctr, 200, 30);
            formatter.DrawString(Texts.Audiograms, subhead_font, XBrushes.Black, xr, allTextLeftAligned);
            y_ctr += 30;

            int chart_width = 245;
            int chart_height = 225;
            int labelsWidth = 260;
            int local_y = y_ctr;

            // Each pass draws an ear label and then its audiogram. The (1 - i) factor moves the
            // left ear into the column offset by labelsWidth (260).
            for (int i = 0; i < 2; i++)
            {
                local_y = y_ctr;
                var rows = new List<Tuple<string, string>>();
                rows.Add(new Tuple<string, string>(i == 0 ? Texts.LeftEar : Texts.RightEar, string.Empty));
                foreach (var t in rows)
                {
                    xr = new XRect(x_margin + 20 + (1 - i) * labelsWidth, local_y, 200, 15);
                    formatter.DrawString(t.Item1, text_font, XBrushes.Black, xr, allTextLeftAligned);
                    xr = new XRect(x_margin + (1 - i) * labelsWidth + 100, local_y, page1.Width - x_margin - 100, 15);
                    formatter.DrawString(t.Item2, text_font, XBrushes.Black, xr, allTextLeftAligned);
                    local_y += 15;
                }

                //draw audiogram chart
                PlotModel model = new PlotModel();
                //iterate over both ears
                Charting.DrawAudiogramChart(model, i, false, null, null, audioThresholds[i].points);
                // Drawn at 245×225 from a 300×300 export, so its content is scaled unevenly on the
                // two axes.
                DrawPlot(model, graph, x_margin - 5 + (1 - i) * labelsWidth, local_y, chart_width, chart_height, 300, 300);
                local_y += (chart_height - 5);
            }
            // The table starts 30 points below the charts.
            y_ctr = local_y + 30;


            //create datatable
            var tableTable = new DataTable();
            var tableColumns = new List<string>();
            tableColumns.Add(Texts.Ear);
            foreach (var f in Global.audiogramFrequencies) tableColumns.Add(Freqs.GetText(f));
            foreach (var t in tableColumns) tableTable.Columns.Add(new DataColumn(t, typeof(string)));

            foreach (var earThresholds in audioThresholds)
            {
                var newRow = tableTable.NewRow();
                for (var c = 0; c < tableColumns.Count; c++)
                {
                    //first column needs earText
                    if (c == 0)
                        newRow[tableColumns[c]] = earThresholds.earText;
                    else
                        newRow[tableColumns[c]] = earThresholds.FormattedGetter(Global.audiogramFrequencies[c - 1]);
                }
                tableTable.Rows.Add(newRow);
            }
            //draw table
            drawTable(tableTable, graph, x_margin, y_ctr, text_font);
            // 70 points cover a header plus two 15-point rows (45) and leave a 25-point gap before
            // the comment.
            y_ctr += 70;

            //draw comment if one was given
            if (!string.IsNullOrWhiteSpace(comment))
            {
                xr = new XRect(x_margin, y_ctr, 200, 30);
                formatter.DrawString(Texts.Comment, subhead_font, XBrushes.Black, xr, allTextLeftAligned);
                y_ctr += 25;
                // Here the comment box is only 40 points high, so the table, comment and footer
                // fit above the page bottom.
                xr = new XRect(x_margin, y_ctr, page1.Width - (2 * x_margin), 40);
                formatter.DrawString(comment, text_font, XBrushes.Black, xr, allTextLeftAligned);
            }

            // footer
            xr = new XRect(x_margin, page1.Height - 70, page1.Width, 40);
            formatter.DrawString(settings.CustomerReportFooter, smallText_font, XBrushes.Black, xr, allTextLeftAligned);
            xr = new XRect(x_margin, page1.Height - 35, page1.Width, 15);
            formatter.DrawString(DateTime.Now.ToShortDateString() + " - " + StorageHelper.GetSoftwareNameVersion(true), smallText_font, XBrushes.Gray, xr, allTextLeftAligned);

            var fullFilename = GetFullReportFileNameWithPath(patient, settings);
            pdf.Save(fullFilename);
            return fullFilename;
        }

        /// <summary>
        /// Builds "Lastname_Firstname_yyyy-MM-dd", using UNKNOWN and SESSION when there is no
        /// patient, and removes characters invalid in file names. The result goes into the GDT
        /// exchange folder if GDT is enabled and that folder exists, otherwise into the report
        /// folder. If X.pdf and X_01.pdf exist, it returns X_02.pdf.
        /// </summary>
        public static string GetFullReportFileNameWithPath(ValmetixPatient patient, CommonSettings settings, string extension = "pdf")
        {
            var lastname = patient?.Lastname ?? "UNKNOWN";
            var firstname = patient?.Firstname ?? "SESSION";
            string fn = $"{lastname}_{firstname}_{DateTime.Now:yyyy-MM-dd}";
            // remove invalid characters
            var InvalidPathChars = Path.GetInvalidFileNameChars();
            // The invalid characters are removed before the directory is prepended, so separators
            // in patient names can't create subfolders.
            foreach (var c in InvalidPathChars) { fn = fn.Replace(c.ToString(), ""); }
            //if export auf is enabled, use export path
            if (settings.UseGDT && Directory.Exists(settings.GDTFileExchangePath))
            {
                fn = Path.Combine(settings.GDTFileExchangePath, fn);
            }
            else
            {
                fn = StorageHelper.GetReportFilePath(fn);
            }
            int nr = 0;
            var tempFn = fn;
            // The suffix is formatted with at least two digits (_01 to _99), growing longer after
            // that.
            while (File.Exists(tempFn + "." + extension))
            {
                nr++;
                tempFn = $"{fn}_{nr:00}";
            }
            fn = tempFn + "." + extension;
            return fn;
        }

        /// <summary>
        /// Opens the PDF in the in-app viewer when one is registered. Otherwise it uses the shell.
        /// </summary>
        public static void showPDF(string pdfFilename)
        {
            if (Core.Printing.GlobalReportViewer.Viewer != null)
            {
                Core.Printing.GlobalReportViewer.Viewer.openPDF(pdfFilename);
            }
            else
            {
                // The path is quoted so that spaces survive as a single argument.
                pdfFilename = "\"" + pdfFilename + "\"";
                ProcessStartInfo psi;
                // A macOS system file marks the platform there; the quoted path is then handed to
                // "open".
                if (File.Exists("/System/Library/CoreServices/SystemVersion.plist"))
                {
                    //on mac we need to add "open start ...."
                    psi = new ProcessStartInfo { FileName = "open", Arguments = pdfFilename, UseShellExecute = true };
                }
                else
                {
                    //windows can start pdf directly
                    psi = new ProcessStartInfo { FileName = pdfFilename, UseShellExecute = true };
                }
                Process.Start(psi);
            }
        }

    }
}
