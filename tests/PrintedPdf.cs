/*
 * Turns what the PDF printer queue writes into words with positions, so tests can check what was
 * printed. Capture notes the files already in the PDF folder under the user's profile, runs the
 * print action, then polls for a new .pdf and reads it with pdftotext -bbox. Line and ImageCount
 * query the result. Because a capture takes the first new file in a shared folder, the assembly
 * attribute turns off parallel test runs.
 */
using System;
using System.Collections.Generic;
using System.Diagnostics;
using System.Globalization;
using System.IO;
using System.Linq;
using System.Text;
using System.Text.RegularExpressions;
using System.Threading;
using Xunit;

[assembly: CollectionBehavior(DisableTestParallelization = true)]

namespace Tests
{
    /// <summary>
    /// PDF 打印机（stubs/printer.sh）打出的文件：每页的文字及其位置
    /// </summary>
    public class PrintedPdf
    {
        public string File;
        public List<List<Word>> Pages = new List<List<Word>>();
        public double PageWidth;

        public class Word
        {
            public string Text;
            public double X;
            public double Y;
        }

        /// <summary>
        /// 执行打印，等待 PDF 打印机写出新文件并读出
        /// </summary>
        public static PrintedPdf Capture(Action print)
        {
            string dir = Path.Combine(Environment.GetFolderPath(Environment.SpecialFolder.UserProfile), "PDF");
            HashSet<string> before = new HashSet<string>(Directory.Exists(dir) ? Directory.GetFiles(dir) : new string[0]);
            print();
            // Polls every 200 ms up to 300 times, about a minute. A file still being written gives
            // output without the closing </doc>, so the loop tries again.
            for (int i = 0; i < 300; i++)
            {
                Thread.Sleep(200);
                string file = Directory.Exists(dir) ? Directory.GetFiles(dir, "*.pdf").FirstOrDefault(f => !before.Contains(f)) : null;
                string xml = file == null ? "" : Run("pdftotext", "-bbox \"" + file + "\" -");
                if (xml.Contains("</doc>"))
                {
                    PrintedPdf pdf = new PrintedPdf();
                    pdf.File = file;
                    // PageWidth is taken from the first page only, and numbers are parsed with the
                    // invariant culture because pdftotext writes them with a dot.
                    pdf.PageWidth = double.Parse(Regex.Match(xml, "<page width=\"([0-9.]+)\"").Groups[1].Value, CultureInfo.InvariantCulture);
                    // Page starts and words match in document order, so each word joins the list
                    // of the page opened last. Group 1 is xMin, 2 is yMin and 3 is the text.
                    foreach (Match m in Regex.Matches(xml, "<page |<word xMin=\"([0-9.]+)\" yMin=\"([0-9.]+)\"[^>]*>([^<]*)</word>"))
                    {
                        if (m.Value == "<page ")
                        {
                            pdf.Pages.Add(new List<Word>());
                            continue;
                        }
                        pdf.Pages.Last().Add(new Word { Text = m.Groups[3].Value, X = double.Parse(m.Groups[1].Value, CultureInfo.InvariantCulture), Y = double.Parse(m.Groups[2].Value, CultureInfo.InvariantCulture) });
                    }
                    return pdf;
                }
            }
            throw new TimeoutException("the PDF queue wrote no file");
        }

        /// <summary>
        /// 第 page 页上的文字，按从左到右
        /// </summary>
        public List<Word> Line(int page, double y)
        {
            // Keeps the words whose top lies within 6 of y, sorted by x.
            return Pages[page].Where(w => Math.Abs(w.Y - y) < 6).OrderBy(w => w.X).ToList();
        }

        /// <summary>
        /// 文件中的图片数
        /// </summary>
        public int ImageCount()
        {
            // Counts the rows of pdfimages -list whose type column is image, which leaves out the
            // header and any mask rows.
            return Run("pdfimages", "-list \"" + File + "\"").Split('\n').Count(l => Regex.IsMatch(l, "^ +[0-9]+ +[0-9]+ +image"));
        }

        private static string Run(string program, string arguments)
        {
            ProcessStartInfo info = new ProcessStartInfo(program, arguments);
            info.UseShellExecute = false;
            info.RedirectStandardOutput = true;
            info.RedirectStandardError = true;
            // UTF-8 decoding keeps the Chinese words that pdftotext writes intact.
            info.StandardOutputEncoding = Encoding.UTF8;
            using (Process process = Process.Start(info))
            {
                string output = process.StandardOutput.ReadToEnd();
                process.WaitForExit();
                return output;
            }
        }
    }
}
