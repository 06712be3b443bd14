/*
 * Xunit tests for EMSPrint, which prints address labels. Each test sets the offsets pw and ph,
 * queues labels through the sixteen-argument AddPrintData, calls print, and checks with PrintedPdf
 * where words land on each page. pw 15 and ph 8 leave a label unshifted, and each unit away from
 * them moves it 4 in PDF coordinates.
 */
using System;
using System.Drawing.Printing;
using System.IO;
using System.Linq;
using System.Windows.Forms;
using QuataZa;
using Xunit;

namespace Tests
{
    public class EMSPrintTests
    {
        private static EMSPrint Control(int pw, int ph)
        {
            EMSPrint control = new EMSPrint();
            control.pw = pw;
            control.ph = ph;
            return control;
        }

        /// <summary>
        /// Queues one label with fixed details except the receiver name, the two addresses and the
        /// last argument, the amount. AddPrintData returns 0 when it takes the label.
        /// </summary>
        private static int Add(EMSPrint control, string receiverName, string sendAdd, string receiverAdd, string codMoney)
        {
            return control.AddPrintData("张三", "13800000000", "寄件公司", sendAdd, "E100", "100080", receiverName, "010-1", "139", "收件公司", receiverAdd, "200120", "备注", "局", "7", codMoney);
        }

        [Fact]
        public void AnswersTheSafetyHandshake()
        {
            SafetyHandshake.Check(new EMSPrint());
        }

        [Fact]
        public void ListsThePrinters()
        {
            Assert.Equal("{\"count\":\"1\",\"name0\":\"PDF\"}", new EMSPrint().getPrintList());
        }

        [Fact]
        public void KeepsThePrintSettings()
        {
            try
            {
                EMSPrint control = Control(3, -2);
                control.printName = "PDF";
                // SetConfig stores pw, ph and printName in the file the finally block deletes, and
                // a fresh control reads them back with getConfig. After a save where printName was
                // never set, getConfig returns false.
                Assert.True(control.SetConfig());
                EMSPrint read = new EMSPrint();
                Assert.True(read.getConfig());
                Assert.Equal(new object[] { 3, -2, "PDF" }, new object[] { read.pw, read.ph, read.printName });

                Assert.True(Control(1, 1).SetConfig());
                Assert.False(new EMSPrint().getConfig());
            }
            finally
            {
                File.Delete(@"C:\bratenex\uleemsprintconfig.txt");
            }
        }

        [Fact]
        public void PrintsOnePagePerLabelAtItsPlaces()
        {
            EMSPrint control = Control(5, 2);
            Assert.Equal(0, Add(control, "李四", "北京", "上海", ""));
            Assert.Equal(0, Add(control, "王五", "北京", "上海", ""));
            PrintedPdf pdf = PrintedPdf.Capture(() => Assert.Equal(0, control.print()));

            Assert.Equal(2, pdf.Pages.Count);
            // (pw - 15) * 4 = -40, (ph - 8) * 4 = -24
            PrintedPdf.Word name = pdf.Pages[1].Single(w => w.Text == "王五");
            Assert.InRange(name.X, 139 - 40, 139 - 40 + 2);
            Assert.InRange(name.Y, 245 - 24, 245 - 24 + 6);
            Assert.Contains(pdf.Pages[0], w => w.Text == "李四");
            Assert.Equal("100080", string.Concat(pdf.Line(0, 205 - 24 + 3).Where(w => w.X > 355 - 40 - 1).Select(w => w.Text)));
            Assert.Equal(6, pdf.Line(0, 205 - 24 + 3).Count(w => w.X > 355 - 40 - 1));
        }

        [Fact]
        public void ClearDataEmptiesTheQueue()
        {
            EMSPrint control = Control(15, 8);
            Add(control, "甲", "北京", "上海", "");
            control.ClearData();
            Add(control, "乙", "北京", "上海", "");
            PrintedPdf pdf = PrintedPdf.Capture(() => control.print());

            Assert.Single(pdf.Pages);
            Assert.Contains(pdf.Pages[0], w => w.Text == "乙");
            Assert.DoesNotContain(pdf.Pages[0], w => w.Text == "甲");
        }

        [Fact]
        public void SplitsLongAddressesOverLines()
        {
            string sendAdd = "一二三四五六七八九十一二三四五六七八九十甲乙丙丁戊己庚辛壬癸甲乙丙丁戊己庚辛壬癸子丑寅卯辰";
            string receiverAdd = "一二三四五六七八九十一二三四五六七八九十一二三四五子丑寅卯辰";
            EMSPrint control = Control(15, 8);
            Add(control, "李四", sendAdd, receiverAdd, "");
            PrintedPdf pdf = PrintedPdf.Capture(() => control.print());

            // The sender address breaks after 20 and 40 characters onto lines at 170, 195 and 210,
            // and the receiver address breaks after 25 onto lines at 292 and 314.
            Assert.Equal(sendAdd.Substring(0, 20), LineText(pdf, 170));
            Assert.Equal(sendAdd.Substring(20, 20), LineText(pdf, 195));
            Assert.Equal(sendAdd.Substring(40), LineText(pdf, 210));
            Assert.Equal(receiverAdd.Substring(0, 25), LineText(pdf, 292));
            Assert.Equal(receiverAdd.Substring(25), LineText(pdf, 314));
        }

        private static string LineText(PrintedPdf pdf, double y)
        {
            // Joins the words that start within 2 of x = 130 on the line y + 3, where each address
            // line begins.
            return string.Concat(pdf.Line(0, y + 3).Where(w => Math.Abs(w.X - 130) < 2).Select(w => w.Text));
        }

        [Fact]
        public void TicksAnInsuredAmountWithItsFigureAndCapitals()
        {
            // pw = 5 moves the label 40 to the left, so that its right edge stays on the page
            EMSPrint control = Control(5, 8);
            Add(control, "李四", "北京", "上海", "1234.25");
            Add(control, "王五", "北京", "上海", "0");
            PrintedPdf pdf = PrintedPdf.Capture(() => control.print());

            // The amount 1234.25 gives a tick at 440, 200, the figure with a thousands separator
            // at 516, and on the line at 223 the integer part 1234 as capitals after two X
            // fillers. The amount 0 on the second label leaves that area empty.
            Assert.Contains(pdf.Pages[0], w => Math.Abs(w.X - 440) < 2 && Math.Abs(w.Y - 200) < 6);
            Assert.Contains(pdf.Pages[0], w => w.Text == "1,234.25" && Math.Abs(w.X - 516) < 2);
            Assert.Equal(new[] { "X", "X", "壹", "贰", "叁", "肆" }, pdf.Line(0, 220 + 3).Where(w => w.X > 360).Select(w => w.Text));
            Assert.DoesNotContain(pdf.Pages[1], w => w.X > 430 && w.Y > 190 && w.Y < 240);
        }

        [Fact]
        public void PreviewShowsTheDialogAndPrintsFromIt()
        {
            EMSPrint control = Control(15, 8);
            Add(control, "李四", "北京", "上海", "");
            control.preview = true;
            bool shown = false;
            // A Windows Forms timer ticks only while a message loop runs, which the preview dialog
            // provides during print. The first tick that finds the dialog prints its document
            // once, and every tick closes all open forms so that print can return.
            Timer timer = new Timer();
            timer.Interval = 500;
            timer.Tick += (sender, e) =>
            {
                foreach (Form form in Application.OpenForms.Cast<Form>().ToList())
                {
                    PrintPreviewDialog dialog = form as PrintPreviewDialog;
                    if (dialog != null && !shown)
                    {
                        // 预览已画过全部标签，再按“打印”：对话框用文档原来的打印控制器打印（本机 Mono 的按钮未实现）
                        shown = true;
                        dialog.Document.PrintController = new StandardPrintController();
                        dialog.Document.Print();
                    }
                    form.Close();
                }
            };
            timer.Start();
            PrintedPdf pdf = PrintedPdf.Capture(() => Assert.Equal(0, control.print()));
            timer.Stop();

            Assert.True(shown);
            Assert.Contains(pdf.Pages[0], w => w.Text == "李四");
        }
    }
}
