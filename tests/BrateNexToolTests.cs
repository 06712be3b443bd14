/*
 * Xunit tests for BrateNexTool and UptPrint. Most tests load a JSON template, queue records
 * written as key=value pairs joined by ||, one page per record, and print by template name. They
 * then read the words and images back with PrintedPdf, and an empty string from Print means
 * success. The last two tests draw barcodes straight onto a bitmap and measure how far the dark
 * pixels reach.
 */
using System;
using System.Collections.Generic;
using System.Drawing;
using System.Drawing.Imaging;
using System.IO;
using System.Linq;
using BrateNex;
using Xunit;

namespace Tests
{
    public class BrateNexToolTests
    {
        /// <summary>
        /// Wraps the fields in a template 200 wide and 100 high under the given name, and fails
        /// unless LoadPrintTemplet accepts it.
        /// </summary>
        private static BrateNexTool Load(string name, string fields)
        {
            BrateNexTool tool = new BrateNexTool();
            Assert.True(tool.LoadPrintTemplet("{\"name\":\"" + name + "\",\"width\":\"200\",\"height\":\"100\",\"printData\":[" + fields + "]}"));
            return tool;
        }

        [Fact]
        public void AnswersTheSafetyHandshake()
        {
            SafetyHandshake.Check(new BrateNexTool());
        }

        [Fact]
        public void LoadsOnlyATemplateWithFields()
        {
            BrateNexTool tool = new BrateNexTool();
            Assert.False(tool.LoadPrintTemplet("{\"name\":\"bad\","));
            Assert.False(tool.LoadPrintTemplet("{\"name\":\"nofields\",\"width\":\"100\"}"));
            Assert.True(tool.LoadPrintTemplet("{\"name\":\"fields\",\"printData\":[{\"name\":\"a\"}]}"));
        }

        [Fact]
        public void ListsThePrinters()
        {
            // Expects exactly PDF, so the test machine must have the PDF queue that PrintedPdf
            // reads as its only printer.
            Assert.Equal("PDF", new BrateNexTool().GetPrintList());
        }

        [Fact]
        public void KeepsTheSettingsOfEachTemplate()
        {
            BrateNexTool tool = new BrateNexTool();
            tool.X = 7;
            tool.Y = -3;
            tool.PrintName = "PDF";
            Assert.True(tool.SetPrintConfig("settingsSaved"));

            // Settings are kept per template name: loading settingsSaved restores X, Y and
            // PrintName, while a name never saved gives 0, 0 and an empty name.
            BrateNexTool saved = Load("settingsSaved", "{\"name\":\"a\"}");
            Assert.Equal(new object[] { 7, -3, "PDF" }, new object[] { saved.X, saved.Y, saved.PrintName });
            BrateNexTool other = new BrateNexTool();
            other.LoadPrintConfig("settingsOther");
            Assert.Equal(new object[] { 0, 0, "" }, new object[] { other.X, other.Y, other.PrintName });
        }

        [Fact]
        public void PrintsOnePagePerRecord()
        {
            BrateNexTool tool = Load("records", "{\"name\":\"Receiver\",\"left\":\"30\",\"top\":\"40\"}");
            // ClearData drops this record. The later keys differ from Receiver only in case and
            // must still match, and the extra key other is ignored.
            tool.AddPrintData("RECEIVER=甲");
            tool.ClearData();
            tool.AddPrintData("Receiver=乙||other=1");
            tool.AddPrintData("receiver=丙");
            string result = null;
            PrintedPdf pdf = PrintedPdf.Capture(() => result = tool.Print("records"));

            Assert.Equal("", result);
            Assert.Equal(new[] { "乙", "丙" }, pdf.Pages.Select(p => p.Single().Text));
            // The field's left of 30 lands at 30 to 32 in PDF coordinates, and the width of 200
            // gives 200 / 25.4 * 72 = 567 points.
            Assert.InRange(pdf.Pages[0][0].X, 30, 32);
            // 200 mm
            Assert.InRange(pdf.PageWidth, 566, 568);
        }

        [Fact]
        public void PrintReportsWhatWentWrong()
        {
            BrateNexTool tool = new BrateNexTool();
            // Each failure comes back as a message, not an exception: no template loaded, an
            // unsupported codeType named in the message, and Chinese text that CODE128 cannot
            // encode.
            Assert.Equal("请设置打印模板", tool.Print("none"));

            tool = Load("badcode", "{\"name\":\"a\",\"dataType\":\"条形码\",\"codeType\":\"QRCODE\"}");
            tool.AddPrintData("a=1");
            Assert.Contains("QRCODE", tool.Print("badcode"));

            tool = Load("badcode", "{\"name\":\"a\",\"dataType\":\"条形码\",\"codeType\":\"CODE128\"}");
            tool.AddPrintData("a=条码");
            Assert.NotEqual("", tool.Print("badcode"));
        }

        private static PrintedPdf Print(BrateNexTool tool, params string[] records)
        {
            foreach (string record in records)
            {
                tool.AddPrintData(record);
            }
            return PrintedPdf.Capture(() => Assert.Equal("", tool.Print("fields")));
        }

        private static bool At(List<PrintedPdf.Word> page, double x, double y)
        {
            return page.Any(w => Math.Abs(w.X - x) < 2 && Math.Abs(w.Y - y) < 8);
        }

        [Fact]
        public void DrawsDatesAndAmounts()
        {
            BrateNexTool tool = Load("fields", "{\"name\":\"today\",\"dataType\":\"日期\",\"value\":\"now\",\"formatString\":\"yyyy-MM-dd\",\"left\":\"20\",\"top\":\"20\"},"
                + "{\"name\":\"date\",\"dataType\":\"日期\",\"formatString\":\"yyyy.MM.dd\",\"left\":\"20\",\"top\":\"50\"},"
                + "{\"name\":\"notdate\",\"dataType\":\"日期\",\"formatString\":\"yyyy\",\"left\":\"200\",\"top\":\"50\"},"
                + "{\"name\":\"amount\",\"dataType\":\"金额\",\"formatString\":\"0.00\",\"left\":\"20\",\"top\":\"80\"},"
                + "{\"name\":\"plain\",\"dataType\":\"金额\",\"left\":\"200\",\"top\":\"80\"}");
            // now prints today's date, a parseable date is rewritten in formatString, and
            // unparseable text is printed as given. 0.00 turns 1234.5 into 1234.50, while the
            // field without a format keeps it. Lines are read at top + 3, where the words start.
            PrintedPdf pdf = Print(tool, "date=2026-01-02 10:30||notdate=soon||amount=1234.5||plain=1234.5");

            Assert.Equal(new[] { DateTime.Now.ToString("yyyy-MM-dd") }, pdf.Line(0, 23).Select(w => w.Text));
            Assert.Equal(new[] { "2026.01.02", "soon" }, pdf.Line(0, 53).Select(w => w.Text));
            Assert.Equal(new[] { "1234.50", "1234.5" }, pdf.Line(0, 83).Select(w => w.Text));
        }

        [Fact]
        public void SpacesPostcodesAndFillsCapitalSlots()
        {
            BrateNexTool tool = Load("fields", "{\"name\":\"zip\",\"dataType\":\"邮编\",\"jg\":\"15\",\"left\":\"20\",\"top\":\"20\"},"
                + "{\"name\":\"cap\",\"dataType\":\"金额大写\",\"formatString\":\"ABCDEF\",\"jg\":\"25\",\"width\":\"150\",\"left\":\"20\",\"top\":\"60\"},"
                + "{\"name\":\"big\",\"dataType\":\"金额大写\",\"jg\":\"25\",\"width\":\"200\",\"left\":\"20\",\"top\":\"100\"}");
            PrintedPdf pdf = Print(tool, "zip=100080||cap=305||big=1234567", "zip=1||cap=0");

            // Postcode digits sit one jg apart, 20, 35 and so on up to 95, each drawn as its own
            // word.
            Assert.Equal(new double[] { 20, 35, 50, 65, 80, 95 }, pdf.Line(0, 23).Select(w => Math.Floor(w.X)));
            Assert.Equal("100080", string.Concat(pdf.Line(0, 23).Select(w => w.Text)));
            // Capitals are right-aligned: with 6 slots, slot i sits at 20 + 150 - (5 - i) * 25,
            // from 45 to 170. 305 fills the last three slots and formatString's letters A, B, C
            // fill the rest, while cap=0 on the second page draws nothing at all.
            Assert.Equal(new[] { "A", "B", "C", "叁", "零", "伍" }, pdf.Line(0, 63).Select(w => w.Text));
            Assert.Equal(new double[] { 45, 70, 95, 120, 145, 170 }, pdf.Line(0, 63).Select(w => Math.Floor(w.X)));
            Assert.Empty(pdf.Line(1, 63));
            Assert.Equal(new[] { "壹", "贰", "叁", "肆", "伍", "陸", "柒" }, pdf.Line(0, 103).Select(w => w.Text));
        }

        [Fact]
        public void TicksOnlyWhatIsNotZeroOrFalse()
        {
            BrateNexTool tool = Load("fields", "{\"name\":\"t1\",\"dataType\":\"勾选\",\"left\":\"20\",\"top\":\"20\"},"
                + "{\"name\":\"t2\",\"dataType\":\"勾选\",\"left\":\"60\",\"top\":\"20\"},"
                + "{\"name\":\"t3\",\"dataType\":\"勾选\",\"left\":\"100\",\"top\":\"20\"}");
            PrintedPdf pdf = Print(tool, "t1=1||t2=0||t3=FALSE");

            Assert.True(At(pdf.Pages[0], 20, 20));
            Assert.False(At(pdf.Pages[0], 60, 20));
            Assert.False(At(pdf.Pages[0], 100, 20));
        }

        [Fact]
        public void YesNoFieldTakesFalseInAnyCase()
        {
            BrateNexTool tool = Load("fields", "{\"name\":\"yes\",\"dataType\":\"是否\",\"cfalse\":\"true\",\"jg\":\"40\",\"left\":\"20\",\"top\":\"20\"}");
            // With cfalse set, false in any letter case is marked one jg to the right, at 20 + 40
            // = 60, and true is marked at the field's left.
            PrintedPdf pdf = Print(tool, "yes=False", "yes=true");

            Assert.False(At(pdf.Pages[0], 20, 20));
            Assert.True(At(pdf.Pages[0], 60, 20));
            Assert.True(At(pdf.Pages[1], 20, 20));
            Assert.False(At(pdf.Pages[1], 60, 20));
        }

        [Fact]
        public void DrawsAnImageWithoutASizeAtItsOwnSize()
        {
            string file = Path.Combine(Path.GetTempPath(), "bratenex-image.png");
            using (Bitmap bitmap = new Bitmap(40, 30))
            {
                Graphics.FromImage(bitmap).Clear(Color.Red);
                bitmap.Save(file, ImageFormat.Png);
            }
            // The path comes from the field's value in the template, so the record any=1 only
            // serves to make the page.
            BrateNexTool tool = Load("fields", "{\"name\":\"pic\",\"dataType\":\"图片\",\"value\":\"" + file + "\",\"left\":\"20\",\"top\":\"20\"}");
            PrintedPdf pdf = Print(tool, "any=1");

            Assert.Equal(1, pdf.ImageCount());
        }

        [Fact]
        public void DrawsBarcodes()
        {
            BrateNexTool tool = Load("fields", "{\"name\":\"ean\",\"dataType\":\"条形码\",\"codeType\":\"ean13\",\"width\":\"160\",\"height\":\"50\",\"left\":\"30\",\"top\":\"20\"},"
                + "{\"name\":\"code\",\"dataType\":\"条形码\",\"codeType\":\"CODE128\",\"width\":\"150\",\"height\":\"50\",\"left\":\"30\",\"top\":\"100\"}");
            PrintedPdf pdf = Print(tool, "ean=6901234567892||code=EMS123456");

            // 条码偏移 (0 - 3) * 100 / 25.4 = -11
            List<PrintedPdf.Word> digits = pdf.Line(0, 20 - 11 + 50 - 12 + 3);
            Assert.Equal("6901234567892", string.Concat(digits.Select(w => w.Text)));
            Assert.InRange(digits[0].X, 19, 21);
            Assert.Equal(1, pdf.ImageCount());
        }

        private static int RightmostDark(Action<Graphics> paint)
        {
            // Returns the largest x holding a pixel darker than 100 in all three channels, or -1
            // if there is none. Columns are scanned left to right, so the last hit is the
            // rightmost.
            using (Bitmap bitmap = new Bitmap(300, 80))
            {
                using (Graphics g = Graphics.FromImage(bitmap))
                {
                    g.Clear(Color.White);
                    paint(g);
                }
                int rightmost = -1;
                for (int x = 0; x < bitmap.Width; x++)
                {
                    for (int y = 0; y < bitmap.Height; y++)
                    {
                        Color c = bitmap.GetPixel(x, y);
                        if (c.R < 100 && c.G < 100 && c.B < 100)
                        {
                            rightmost = x;
                        }
                    }
                }
                return rightmost;
            }
        }

        /// <summary>
        /// Lower-case a is accepted and the last of the 38 Code 39 columns is index 37, while the
        /// EAN-13 ends at 10 + 142.5 = 152.5.
        /// </summary>
        [Fact]
        public void PaintsCode39AndEan13()
        {
            // 起止符与 A 各 3 宽 6 窄 (12)，加两个间隔：12 + 1 + 12 + 1 + 12 = 38
            Assert.Equal(37, RightmostDark(g => UptPrint.GetCode39("a", g, new Rectangle(0, 0, 100, 40))));
            // 10 + 95 个模块 * 1.5
            Assert.InRange(RightmostDark(g => UptPrint.Paint_EAN13("6901234567892", g, new Rectangle(0, 0, 200, 60))), 150, 153);
        }

        [Fact]
        public void PaintsNoBarsForABadCode()
        {
            // * is the Code 39 start and stop character, and 6901234567893 differs from the valid
            // code above only in its check digit. Neither draws any bar.
            Assert.Equal(-1, RightmostDark(g => UptPrint.GetCode39("A*", g, new Rectangle(0, 0, 100, 40))));
            Assert.Equal(-1, RightmostDark(g => UptPrint.Paint_EAN13("6901234567893", g, new Rectangle(0, 0, 200, 60))));
        }
    }
}
