/*
 * Prints form or label pages by drawing the fields of a template onto each page. The caller sets
 * _printConfig to a template (page size in millimetres plus a list of UptPrintConfigData fields)
 * and fills _printData with one Hashtable per page, then calls Print. Print sends a PrintDocument,
 * sized from the template, to the named or default printer. Each PrintPage event takes the first
 * queued record, and PrintData walks the template fields in order, choosing by DataType how to
 * render the value: text, dates, spaced digits, ticks, amounts as GetDx numerals, images or
 * barcodes. OffsetXMm and OffsetYMm shift text and barcode positions, and barcodes are drawn by
 * Paint_EAN13 or through BarcodeLib.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using System.Drawing;
using System.Drawing.Printing;
using System.Runtime.CompilerServices;
using System.Runtime.InteropServices;
using System.Windows.Forms;
using Newtonsoft;
using Newtonsoft.Json;
using Newtonsoft.Json.Converters;
using BarcodeLib;

namespace BrateNex
{
    public class UptPrint
    {
        /// <summary>
        /// Shift in millimetres for text and barcode positions; images ignore it. Text converts it
        /// through GetPointFromMm, so 5 mm adds 19 units.
        /// </summary>
        public int OffsetXMm = 0;
        public int OffsetYMm = 0;

        /// <summary>
        /// Printer to use; when empty, the PrintDocument keeps the system default printer.
        /// </summary>
        public string printName = "";
        /// <summary>
        /// Queue of records, one per page, keyed by lower-case template field names. Printing
        /// removes each record once its page is drawn, so the list is empty after a full run and
        /// must be refilled before the next Print.
        /// </summary>
        public List<Hashtable> _printData = new List<Hashtable>();
        /// <summary>
        /// Template used for every page; Print refuses to run while it is null.
        /// </summary>
        public UptPrintConfig _printConfig = null;
        /// <summary>
        /// Returns true once PrintDocument.Print completes; otherwise it returns false with the
        /// exception text in reason. An exception thrown while drawing a page, such as from a
        /// missing image file or an unknown CodeType, comes out of pDoc.Print into the inner catch.
        /// </summary>
        public bool Print(out string reason)
        {
            bool result = false;
            reason = "打印出错";
            if (null == _printConfig)
            {
                reason = "未配置打印模板";
                return false;
            }
            try
            {
                PrintPreviewDialog pPDlg = new PrintPreviewDialog();
                PrintDocument pDoc = new PrintDocument();
                // StandardPrintController sends pages straight to the printer instead of using the
                // WinForms default controller, which shows a progress dialog.
                pDoc.PrintController = new StandardPrintController();
                // pd_PrintPage runs once per page and decides through HasMorePages how many pages
                // print.
                pDoc.PrintPage += pd_PrintPage;

                // The template Width and Height are in millimetres; PaperSize takes hundredths of an
                // inch.
                int iWidth = (int)Math.Round(_printConfig.Width * 100 / 25.4);
                // For example, a 100 x 60 mm template gives 394 x 236 hundredths of an inch.
                int iHeight = (int)Math.Round(_printConfig.Height * 100 / 25.4);
                PaperSize pageSize = new PaperSize("First custom size", iWidth, iHeight);
                pDoc.DefaultPageSettings.PaperSize = pageSize;

                if (!string.IsNullOrEmpty(printName))
                {
                    pDoc.PrinterSettings.PrinterName = printName;
                }
                pPDlg.UseAntiAlias = true;
                pPDlg.Document = pDoc;
                try
                {
                    // PrintDocument raises PrintPage at least once, so an empty _printData still
                    // produces one blank page.
                    pDoc.Print();
                    result = true;
                }
                catch (Exception eDlg)
                {
                    reason = eDlg.Message;
                }
                pPDlg.Dispose();
                pDoc.Dispose();
                return result;
            }
            catch (Exception ex)
            {
                // Exceptions outside the pDoc.Print call, such as while building the page
                // settings, return false here with their message.
                reason = ex.Message;
                return false;
            }
        }

        /// <summary>
        /// Extra millimetres added to the offsets only by barcode placement and the four-argument
        /// DrawText, before converting at 100 units per inch. With zero offsets they move drawing
        /// by -11 units on each axis, because -300/25.4 truncates to -11.
        /// </summary>
        static int mypw = -3;
        static int myph = -3;

        //根据传入的grouplist打印图像
        private void pd_PrintPage(object sender, PrintPageEventArgs e)
        {
            // Each call draws the first queued record and removes it. HasMorePages stays true
            // while records remain, so three records print as three pages.
            if (_printData.Count > 0)
            {
                PrintData(e.Graphics, _printData[0]);
                // Removal happens after drawing, so a record whose drawing throws stays first in
                // the queue.
                _printData.RemoveAt(0);
                if (_printData.Count > 0)
                {
                    e.HasMorePages = true;
                }
            }
        }

        /// <summary>
        /// Maps one digit character to its numeral for the 金额大写 case; any other string, such as "-"
        /// or ".", returns an empty string.
        /// </summary>
        private string GetDx(string num)
        {
            string dx = "";
            switch (num)
            {
                case "0":
                    dx = "零";
                    break;
                case "1":
                    dx = "壹";
                    break;
                case "2":
                    dx = "贰";
                    break;
                case "3":
                    dx = "叁";
                    break;
                case "4":
                    dx = "肆";
                    break;
                case "5":
                    dx = "伍";
                    break;
                case "6":
                    dx = "陸";
                    break;
                case "7":
                    dx = "柒";
                    break;
                case "8":
                    dx = "捌";
                    break;
                case "9":
                    dx = "玖";
                    break;
            }
            return dx;
        }

        //打印图像
        private void PrintData(Graphics objGraphics, Hashtable data)
        {
            // A null or empty field list leaves the page blank. Fields are drawn in list order, so
            // later fields paint over earlier ones where they overlap.
            if (_printConfig.ConfigData != null && _printConfig.ConfigData.Count > 0)
            {
                foreach (UptPrintConfigData pcd in _printConfig.ConfigData)
                {
                    // A new font is made for each field and disposed either at the end of the loop
                    // body or when the field is skipped.
                    Font drawFont = new Font(pcd.FontName, pcd.FontSize, pcd.Bold ? FontStyle.Bold : FontStyle.Regular);
                    Point point = new Point(pcd.Left, pcd.Top);
                    Size? size = null;
                    // A box size is used only when both Width and Height are positive; otherwise
                    // the text is drawn from a point with no wrapping.
                    if (pcd.Width > 0 && pcd.Height > 0)
                    {
                        size = new Size(pcd.Width, pcd.Height);
                    }
                    // Record keys must be lower case because the lookup lower-cases the template
                    // name. A non-empty template Value replaces the record value, which gives the
                    // same constant text on every page.
                    string value = Utility.ToString(data[pcd.Name.ToLower()]);
                    if (!string.IsNullOrEmpty(pcd.Value))
                    {
                        value = pcd.Value;
                    }
                    // Fields with no value draw nothing, so a 勾选 or 是否 field with an empty value
                    // draws no tick at all.
                    if (string.IsNullOrEmpty(value))
                    {
                        drawFont.Dispose();
                        continue;
                    }
                    // A null or unmatched DataType falls to default and draws the value as plain
                    // text.
                    switch (pcd.DataType)
                    {
                        case "日期":
                            // The literal value "now" prints the current local time. With a
                            // FormatString such as "yyyy-MM-dd" the date is reformatted; when
                            // Utility.ToDateTime returns no value, the raw text prints unchanged.
                            if (value == "now")
                            {
                                value = DateTime.Now.ToString();
                            }
                            if (!string.IsNullOrEmpty(pcd.FormatString))
                            {
                                DateTime? result = Utility.ToDateTime(value);
                                if (result.HasValue)
                                {
                                    value = result.Value.ToString(pcd.FormatString);
                                }
                            }
                            // Date text ignores Width and Height and is drawn from the point.
                            DrawText(objGraphics, point, null, drawFont, pcd.Alignment, value);
                            break;
                        case "邮编":
                            #region 邮编
                            int pointx = point.X;
                            int pointy = point.Y;
                            // Each character is drawn on its own at a fixed step: Spacing, or 20
                            // when Spacing is 0. With Left 50 and Spacing 0, "100080" puts its
                            // digits at x = 50, 70, 90, 110, 130 and 150; a negative Spacing steps
                            // leftwards.
                            int spacing = 20;
                            if (pcd.Spacing != 0)
                            {
                                spacing = pcd.Spacing;
                            }
                            for (int k = 0; k < value.Length; k++)
                            {
                                string str = value.Substring(k, 1);
                                if (k > 0)
                                {
                                    pointx = pointx + spacing;
                                }
                                DrawText(objGraphics, new Point(pointx, pointy), null, drawFont, pcd.Alignment, str);
                            }
                            #endregion
                            break;
                        case "勾选":
                            // Only "0", or "false" in any letter case, counts as false. Any other
                            // value, even "no", draws a tick, and a false value draws nothing.
                            bool isFalse = true;
                            if (value != "0")
                            {
                                if (value.ToLower() != "false")
                                {
                                    isFalse = false;
                                }
                            }
                            if (!isFalse)
                            {
                                DrawText(objGraphics, point, null, drawFont, pcd.Alignment, "√");
                            }
                            break;
                        case "金额":
                            #region 金额
                            double? amount = Utility.ToDouble(value);
                            string show = "";
                            if (amount.HasValue)
                            {
                                if (string.IsNullOrEmpty(pcd.FormatString))
                                {
                                    show = amount.ToString();
                                }
                                else
                                {
                                    show = amount.Value.ToString(pcd.FormatString);
                                }
                            }
                            DrawText(objGraphics, new Point(pcd.Left, pcd.Top), size, drawFont, pcd.Alignment, show);
                            #endregion
                            break;
                        case "金额大写":
                            #region 金额大写
                            // Only amounts above zero are drawn. The value comes from an int, so
                            // its text has no decimal part.
                            double? je = Utility.ToInt(value);
                            if (je > 0d)
                            {
                                // There are six slots, or one per digit of a longer amount, filled
                                // from the right (index 0 is the last character drawn at the far
                                // right). Each slot first gets the matching trailing character of
                                // FormatString, so a short FormatString leaves empty slots on the left.
                                string[] strArr = new string[Math.Max(6, je.Value.ToString().Length)];
                                for (int k = 0; k < strArr.Length; k++)
                                {
                                    // The ?? "" stops a null FormatString from throwing here;
                                    // index is then negative and the slot stays empty.
                                    int index = (pcd.FormatString ?? "").Length - 1 - k;
                                    show = "";
                                    if (index > -1 && index < pcd.FormatString.Length)
                                    {
                                        show = pcd.FormatString.Substring(index, 1);
                                    }
                                    strArr[k] = show;
                                }
                                // Digits overwrite the slots from the right, so FormatString
                                // characters show only in slots to the left of the number. With
                                // FormatString "XXXXXX" and 305, the slots hold 伍, 零, 叁, X, X, X.
                                string value0 = je.Value.ToString();
                                // Drawing starts at Left + Width, the right edge, and each later
                                // slot moves Spacing units left, so 305 reads X X X 叁 零 伍 from
                                // left to right. A Spacing of 0 stacks every character on one
                                // point.
                                int pointx0 = point.X + pcd.Width;
                                int pointy0 = point.Y;
                                for (int k = 0; k < value0.Length; k++)
                                {
                                    int index = value0.Length - 1 - k;
                                    show = value0.Substring(index, 1);
                                    strArr[k] = GetDx(show);
                                }
                                for (int k = 0; k < strArr.Length; k++)
                                {
                                    show = strArr[k];
                                    if (k > 0)
                                    {
                                        pointx0 = pointx0 - pcd.Spacing;
                                    }
                                    DrawText(objGraphics, new Point(pointx0, pointy0), null, drawFont, pcd.Alignment, show);
                                }
                            }
                            #endregion
                            break;
                        case "是否":
                            // Same rule as 勾选. With Cfalse set and Spacing above 0, a false
                            // value puts the tick Spacing units to the right, e.g. in a "No" box.
                            isFalse = true;
                            if (value != "0")
                            {
                                if (value.ToLower() != "false")
                                {
                                    isFalse = false;
                                }
                            }
                            if (!isFalse)
                            {
                                DrawText(objGraphics, point, null, drawFont, pcd.Alignment, "√");
                            }
                            else
                            {
                                if (pcd.Cfalse && pcd.Spacing > 0)
                                {
                                    int pointx0 = point.X + pcd.Spacing;
                                    int pointy0 = point.Y;
                                    DrawText(objGraphics, new Point(pointx0, pointy0), null, drawFont, pcd.Alignment, "√");
                                }
                            }
                            break;
                        case "图片":
                            // The template Value, or else the record's value, is the image file
                            // path. Without Width and Height the image is drawn at its own size.
                            Image image = Image.FromFile(value);
                            if (null != image)
                            {
                                DrawImage(objGraphics, new Point(pcd.Left, pcd.Top), size, image);
                                image.Dispose();
                            }
                            break;
                        case "条形码":
                            #region 条形码
                            if (!string.IsNullOrEmpty(value))
                            {
                                // A null CodeType skips the field without drawing.
                                if (pcd.CodeType != null)
                                {
                                    Point p = new Point(pcd.Left, pcd.Top);
                                    // Parsing ignores case, so "ean13" works; a name that is not a
                                    // TYPE member makes Enum.Parse throw and fails the print.
                                    BarcodeLib.TYPE codetype = (TYPE)Enum.Parse(typeof(TYPE), pcd.CodeType, true);
                                    // Barcodes add mypw or myph before converting at 100 units per
                                    // inch, so OffsetXMm 5 gives (5-3)*100/25.4 = 7.87, truncated
                                    // to 7.
                                    int px = p.X + (int)((OffsetXMm + mypw) * 100 / 25.4);
                                    int py = p.Y + (int)((OffsetYMm + myph) * 100 / 25.4);
                                    // Only EAN13, CODE39 and CODE128 draw anything; other valid
                                    // TYPE names are accepted and leave the field blank.
                                    switch (codetype)
                                    {
                                        case BarcodeLib.TYPE.EAN13:
                                            Rectangle Rect = new Rectangle(new Point(px, py), new Size(pcd.Width, pcd.Height));
                                            Paint_EAN13(value, objGraphics, Rect);
                                            break;
                                        case BarcodeLib.TYPE.CODE39:
                                        case BarcodeLib.TYPE.CODE128:
                                            DrawBarCode(objGraphics, new Point(px, py), value, pcd.Width, pcd.Height, codetype);
                                            break;
                                    }
                                }
                            }
                            #endregion
                            break;
                        default:
                            // Plain text uses the box when Width and Height are both positive, so
                            // long text wraps inside it.
                            DrawText(objGraphics, new Point(pcd.Left, pcd.Top), size, drawFont, pcd.Alignment, value);
                            break;
                    }
                    drawFont.Dispose();
                }
            }
        }

        /// <summary>
        /// Draws at the point moved by the barcode-style offsets (mypw, myph, 100 units per inch)
        /// with the default string format, so no alignment or wrapping applies.
        /// </summary>
        private void DrawText(Graphics g, Point point, Font font, string value)
        {
            Brush drawBrush = new SolidBrush(Color.Black);
            point.X = point.X + (int)((OffsetXMm + mypw) * 100 / 25.4);
            point.Y = point.Y + (int)((OffsetYMm + myph) * 100 / 25.4);
            g.DrawString(value, font, drawBrush, point.X, point.Y);
        }

        /// <summary>
        /// Encodes twice. The first pass only measures the length of EncodedValue, so the width can
        /// be raised to at least that many pixels; a w of 80 with a 101-character EncodedValue
        /// becomes 101. The second image, with its text label, is drawn at its own size at point.
        /// </summary>
        private void DrawBarCode(Graphics objGraphics, Point point, string barcode, int w, int h, BarcodeLib.TYPE codeType)
        {
            try
            {
                Barcode b = new Barcode();
                b.IncludeLabel = true;
                Image img = b.Encode(codeType, barcode);

                int _width = b.EncodedValue.Length;
                if (w > _width)
                {
                    _width = w;
                }

                img.Dispose();
                img = b.Encode(codeType, barcode, Color.Black, Color.White, _width, h);
                objGraphics.DrawImage(img, point);
                img.Dispose();
            }
            catch (Exception)
            {
                throw;
            }
        }

        /// <summary>
        /// A null size draws the image at its own Size; otherwise the image is stretched to fill
        /// the box at point. No offsets apply here.
        /// </summary>
        private void DrawImage(Graphics g, Point point, Size? size, Image image)
        {
            Rectangle drawBounds = new Rectangle(point, size ?? image.Size);
            g.DrawImage(image, drawBounds);
        }

        /// <summary>
        /// Offsets are converted with GetPointFromMm, at 96 units per inch and rounded. Without a
        /// size, Alignment is measured from the point, so Center centres the text on it and Far
        /// ends the text there. With a size, the text wraps inside the box and aligns within its
        /// width; LineAlignment Near keeps the top of the text at Top either way.
        /// </summary>
        private void DrawText(Graphics g, Point point, Size? size, Font font, StringAlignment alignment, string value)
        {
            Brush drawBrush = new SolidBrush(Color.Black);
            int x = GetPointFromMm(OffsetXMm);
            int y = GetPointFromMm(OffsetYMm);
            point.X = point.X + x;
            point.Y = point.Y + y;
            if (!size.HasValue)
            {
                StringFormat format = new StringFormat();
                format.LineAlignment = StringAlignment.Near;
                format.Alignment = alignment;
                g.DrawString(value, font, drawBrush, point, format);
            }
            else
            {
                StringFormat format = new StringFormat();
                format.LineAlignment = StringAlignment.Near;
                format.Alignment = alignment;
                Rectangle drawBounds = new Rectangle(point, size.Value);
                g.DrawString(value, font, drawBrush, drawBounds, format);
            }
            drawBrush.Dispose();
        }

        /// <summary>
        /// Returns without drawing if code is not exactly 13 digits. Bars are 1.5 units per module
        /// and start 10 units right of drawBounds.X, after the first digit. Only X, Y and Height
        /// are read, so the symbol is 10 + 95 * 1.5 = 152.5 units wide whatever Width is. Data bars
        /// stop 12 units short of the bottom to leave room for the digit text, while guard bars run
        /// full height.
        /// </summary>
        public static void Paint_EAN13(string code, Graphics g, Rectangle drawBounds)
        {
            char[] Chr = code.ToCharArray();
            if (code.Length != 13) return;
            foreach (char C in Chr)
            {
                if (!char.IsDigit(C)) return;
            }
            //检查位
            Int32 lastDigit = Convert.ToInt32(Chr[12].ToString());
            Int32 countDigit = 0;//奇加偶乘的总和
            bool flag = true;
            // Over the first twelve digits, even indexes weigh 1 and odd indexes weigh 3.
            for (int i = 0; i < 12; i++)
            {
                if (flag)
                {
                    countDigit = countDigit + Convert.ToInt32(Chr[i].ToString());
                    flag = false;
                }
                else
                {
                    countDigit = countDigit + Convert.ToInt32(Chr[i].ToString()) * 3;
                    flag = true;
                }
            }
            char[] countDigit10 = countDigit.ToString().ToCharArray();
            // The check digit must equal 10 minus the last digit of the weighted sum, or 0 when that
            // digit is 0. For 690123456789? the sum is 6+27+0+3+2+9+4+15+6+21+8+27 = 128, so the
            // digit must be 2. Any failure draws nothing at all.
            if (lastDigit != (10 - Convert.ToInt32(countDigit10[countDigit10.Length - 1].ToString())) % 10)
            {
                return;
            }
            Font PrintWordFont = new Font("Microsoft Sans Serif", 8);
            float barWidth = 1.5f;//预设为1.5
            float my_left = drawBounds.X;//条码起始位置
            //绘制条码编码
            g.DrawString(Chr[0].ToString(), PrintWordFont, new SolidBrush(Color.Black), my_left, (drawBounds.Y + drawBounds.Height - 12));
            //绘制条码图形
            my_left = my_left + 10;//继续绘制图形用的
            //规定在前面加上101
            g.DrawLine(new Pen(Color.Black, barWidth), my_left, drawBounds.Y, my_left, drawBounds.Y + drawBounds.Height);
            my_left = my_left + barWidth;
            g.DrawLine(new Pen(Color.White, barWidth), my_left, drawBounds.Y, my_left, drawBounds.Y + drawBounds.Height);
            my_left = my_left + barWidth;
            g.DrawLine(new Pen(Color.Black, barWidth), my_left, drawBounds.Y, my_left, drawBounds.Y + drawBounds.Height);
            my_left = my_left + barWidth;
            //用第1个数字判断用A/B表,true:A表示奇数编码,false:B表示偶数编码
            bool[] oddParity = new bool[6] { false, false, false, false, false, false };
            // The first digit gets no bars of its own; it only chooses, for each of the six left
            // digits, which of the two pattern tables below encodes it.
            switch (Chr[0])
            {
                case '0':
                    oddParity[0] = true; oddParity[1] = true; oddParity[2] = true; oddParity[3] = true; oddParity[4] = true; oddParity[5] = true; break;
                case '1':
                    oddParity[0] = true; oddParity[1] = true; oddParity[2] = false; oddParity[3] = true; oddParity[4] = false; oddParity[5] = false; break;
                case '2':
                    oddParity[0] = true; oddParity[1] = true; oddParity[2] = false; oddParity[3] = false; oddParity[4] = true; oddParity[5] = false; break;
                case '3':
                    oddParity[0] = true; oddParity[1] = true; oddParity[2] = false; oddParity[3] = false; oddParity[4] = false; oddParity[5] = true; break;
                case '4':
                    oddParity[0] = true; oddParity[1] = false; oddParity[2] = true; oddParity[3] = true; oddParity[4] = false; oddParity[5] = false; break;
                case '5':
                    oddParity[0] = true; oddParity[1] = false; oddParity[2] = false; oddParity[3] = true; oddParity[4] = true; oddParity[5] = false; break;
                case '6':
                    oddParity[0] = true; oddParity[1] = false; oddParity[2] = false; oddParity[3] = false; oddParity[4] = true; oddParity[5] = true; break;
                case '7':
                    oddParity[0] = true; oddParity[1] = false; oddParity[2] = true; oddParity[3] = false; oddParity[4] = true; oddParity[5] = false; break;
                case '8':
                    oddParity[0] = true; oddParity[1] = false; oddParity[2] = true; oddParity[3] = false; oddParity[4] = false; oddParity[5] = true; break;
                case '9':
                    oddParity[0] = true; oddParity[1] = false; oddParity[2] = false; oddParity[3] = true; oddParity[4] = false; oddParity[5] = true; break;
            }
            //第1组6个字元的编码
            string leftBits = "";
            // Each digit adds seven characters, so leftBits ends up 42 long; when drawn, each '1'
            // becomes a black module and each '0' a white one.
            for (int i = 0; i < 6; i++)
            {
                if (oddParity[i] == true)
                {//奇数编码字元表
                    switch (Chr[i + 1])
                    {
                        case '0':
                            leftBits = leftBits + "0001101"; break;
                        case '1':
                            leftBits = leftBits + "0011001"; break;
                        case '2':
                            leftBits = leftBits + "0010011"; break;
                        case '3':
                            leftBits = leftBits + "0111101"; break;
                        case '4':
                            leftBits = leftBits + "0100011"; break;
                        case '5':
                            leftBits = leftBits + "0110001"; break;
                        case '6':
                            leftBits = leftBits + "0101111"; break;
                        case '7':
                            leftBits = leftBits + "0111011"; break;
                        case '8':
                            leftBits = leftBits + "0110111"; break;
                        case '9':
                            leftBits = leftBits + "0001011"; break;
                    }
                }
                else
                {//偶数编码字元表
                    switch (Chr[i + 1])
                    {
                        case '0':
                            leftBits = leftBits + "0100111"; break;
                        case '1':
                            leftBits = leftBits + "0110011"; break;
                        case '2':
                            leftBits = leftBits + "0011011"; break;
                        case '3':
                            leftBits = leftBits + "0100001"; break;
                        case '4':
                            leftBits = leftBits + "0011101"; break;
                        case '5':
                            leftBits = leftBits + "0111001"; break;
                        case '6':
                            leftBits = leftBits + "0000101"; break;
                        case '7':
                            leftBits = leftBits + "0010001"; break;
                        case '8':
                            leftBits = leftBits + "0001001"; break;
                        case '9':
                            leftBits = leftBits + "0010111"; break;
                    }
                }
            }
            //绘制条码文字
            string leftDigits = code.Substring(1, 6);
            string leftText = "";
            // Builds the six digits with single spaces between them, so "901234" becomes "9 0 1 2
            // 3 4"; the text is drawn starting where the left bars start.
            for (int i = 0; i < 6; i++)
            {
                if (string.IsNullOrEmpty(leftText))
                {
                    leftText = leftDigits.Substring(0, 1);
                }
                else
                {
                    leftText = leftText + " " + leftDigits.Substring(i, 1);
                }
            }
            g.DrawString(leftText, PrintWordFont, new SolidBrush(Color.Black), my_left, (drawBounds.Y + drawBounds.Height - 12));
            //绘制条码图形
            char[] bits = leftBits.ToCharArray();
            for (int i = 0; i < bits.Length; i++)
            {
                if (bits[i] == '1')
                {
                    g.DrawLine(new Pen(Color.Black, barWidth), my_left, drawBounds.Y, my_left, drawBounds.Y + drawBounds.Height - 12);
                }
                else
                {
                    g.DrawLine(new Pen(Color.White, barWidth), my_left, drawBounds.Y, my_left, drawBounds.Y + drawBounds.Height - 12);
                }
                my_left = my_left + barWidth;
            }
            //在这6个字元后加上01010用来分割左右两组条码
            g.DrawLine(new Pen(Color.White, barWidth), my_left, drawBounds.Y, my_left, drawBounds.Y + drawBounds.Height);
            my_left = my_left + barWidth;
            g.DrawLine(new Pen(Color.Black, barWidth), my_left, drawBounds.Y, my_left, drawBounds.Y + drawBounds.Height);
            my_left = my_left + barWidth;
            g.DrawLine(new Pen(Color.White, barWidth), my_left, drawBounds.Y, my_left, drawBounds.Y + drawBounds.Height);
            my_left = my_left + barWidth;
            g.DrawLine(new Pen(Color.Black, barWidth), my_left, drawBounds.Y, my_left, drawBounds.Y + drawBounds.Height);
            my_left = my_left + barWidth;
            g.DrawLine(new Pen(Color.White, barWidth), my_left, drawBounds.Y, my_left, drawBounds.Y + drawBounds.Height);
            my_left = my_left + barWidth;
            //右侧第2组6组编码规律是固定的都是偶数编码
            string rightBits = "";
            // The last six digits, including the check digit, all use one table, so rightBits is
            // also 42 characters long.
            for (int i = 7; i < 13; i++)
            {
                switch (Chr[i])
                {
                    case '0':
                        rightBits = rightBits + "1110010"; break;
                    case '1':
                        rightBits = rightBits + "1100110"; break;
                    case '2':
                        rightBits = rightBits + "1101100"; break;
                    case '3':
                        rightBits = rightBits + "1000010"; break;
                    case '4':
                        rightBits = rightBits + "1011100"; break;
                    case '5':
                        rightBits = rightBits + "1001110"; break;
                    case '6':
                        rightBits = rightBits + "1010000"; break;
                    case '7':
                        rightBits = rightBits + "1000100"; break;
                    case '8':
                        rightBits = rightBits + "1001000"; break;
                    case '9':
                        rightBits = rightBits + "1110100"; break;
                }
            }
            //绘制条码文字
            string rightDigits = code.Substring(7, 6);
            string rightText = "";
            for (int i = 0; i < 6; i++)
            {
                if (string.IsNullOrEmpty(rightText))
                {
                    rightText = rightDigits.Substring(0, 1);
                }
                else
                {
                    rightText = rightText + " " + rightDigits.Substring(i, 1);
                }
            }
            g.DrawString(rightText, PrintWordFont, new SolidBrush(Color.Black), my_left, (drawBounds.Y + drawBounds.Height - 12));

            //绘制条码图形
            bits = rightBits.ToCharArray();
            for (int i = 0; i < bits.Length; i++)
            {
                if (bits[i] == '1')
                {
                    g.DrawLine(new Pen(Color.Black, barWidth), my_left, drawBounds.Y, my_left, drawBounds.Y + drawBounds.Height - 12);
                }
                else
                {
                    g.DrawLine(new Pen(Color.White, barWidth), my_left, drawBounds.Y, my_left, drawBounds.Y + drawBounds.Height - 12);
                }
                my_left = my_left + barWidth;
            }
            //规定在最后加上101
            g.DrawLine(new Pen(Color.Black, barWidth), my_left, drawBounds.Y, my_left, drawBounds.Y + drawBounds.Height);
            my_left = my_left + barWidth;
            g.DrawLine(new Pen(Color.White, barWidth), my_left, drawBounds.Y, my_left, drawBounds.Y + drawBounds.Height);
            my_left = my_left + barWidth;
            g.DrawLine(new Pen(Color.Black, barWidth), my_left, drawBounds.Y, my_left, drawBounds.Y + drawBounds.Height);
        }

        /// <summary>
        /// 打印Code39码
        /// </summary>
        /// <param name="code">写入条码的值</param>
        /// <param name="g">打印对象</param>
        /// <param name="drawBounds">打印对象范围</param>
        public static void GetCode39(string code, Graphics g, Rectangle drawBounds)
        {
            float left = drawBounds.X;
            float top = drawBounds.Y;
            float widebarWidth = 2F;
            float narrowbarWidth = 1F;
            int barHeight = drawBounds.Height;
            int strLen = code.Length;
            // The pattern starts with the same nine characters as the table's last entry, the one
            // for '*', which is why '*' is refused inside the data.
            string result = "010010100";
            string cmpstr = "0123456789ABCDEFGHIJKLMNOPQRSTUVWXYZ-. $/+%*";
            string[] code39 = new string[] { 
         "000110100", "100100001", "001100001", "101100000", "000110001", 
         "100110000", "001110000", "000100101", "100100100", "001100100", 
         "100001001", "001001001", "101001000", "000011001", "100011000", 
         "001011000", "000001101", "100001100", "001001100", "000011100", 
         "100000011", "001000011", "101000010", "000010011", "100010010", 
         "001010010", "000000111", "100000110", "001000110", "000010110", 
         "110000001", "011000001", "111000000", "010010001", "110010000", 
         "011010000", "010000101", "110000100", "011000100", "010101000", 
         "010100010", "010001010", "000101010", "010010100"
        };
            // Upper-casing lets lower-case letters through. Any character not in cmpstr, or '*',
            // draws a red message at the top-left and returns before any bar is drawn.
            code = code.ToUpper();
            for (int i = 0; i < strLen; i++)
            {
                int index = cmpstr.IndexOf(code[i]);
                if (index == -1 || code[i] == '*')
                {
                    g.DrawString("含有非法字元", SystemFonts.DefaultFont, Brushes.Red, left, top);
                    return;
                }
                // Each character adds a '0' separator followed by its nine-character pattern.
                result = string.Format("{0}0{1}", result, code39[index]);
            }
            result = string.Format("{0}0010010100", result);
            int len = result.Length;
            // Element k is black for even k and white for odd k, and it is 2 units wide for '1'
            // and 1 unit for '0'. Every separator falls on an odd index, so it draws as a narrow
            // white gap. Only X, Y and Height of drawBounds are used; the width follows from the
            // patterns.
            for (int k = 0; k < len; k++)
            {
                float barWidth = result[k] == '1' ? widebarWidth : narrowbarWidth;
                g.FillRectangle(k % 2 == 0 ? Brushes.Black : Brushes.White, left, top, barWidth, barHeight);
                left += barWidth;
            }
        }

        /// <summary>
        /// Converts millimetres to units at 96 per inch, rounding: 10 mm gives 37.8, rounded to 38.
        /// </summary>
        private int GetPointFromMm(double p)
        {
            return (int)Math.Round(p * 96 / 25.4);
        }
        /// <summary>
        /// Inverse of GetPointFromMm, but truncating: 38 gives 10.05, so 10.
        /// </summary>
        private int GetMmFromPoint(int p)
        {
            return (int)(p * 25.4 / 96);
        }
    }

    /// <summary>
    /// Declares the COM IObjectSafety interface by its fixed IID on IUnknown. PreserveSig makes
    /// both methods return the HRESULT as an int instead of throwing.
    /// </summary>
    [ComImport, Guid("CB5BDC81-93C1-11CF-8F20-00805F2CD064"), InterfaceType(ComInterfaceType.InterfaceIsIUnknown)]
    public interface IObjectSafety
    {
        [MethodImpl(MethodImplOptions.PreserveSig)]
        int GetInterfaceSafetyOptions(ref Guid riid, [MarshalAs(UnmanagedType.U4)] ref int pdwSupportedOptions, [MarshalAs(UnmanagedType.U4)] ref int pdwEnabledOptions);
        [PreserveSig]
        int SetInterfaceSafetyOptions(ref Guid riid, [MarshalAs(UnmanagedType.U4)]int dwOptionSetMask, [MarshalAs(UnmanagedType.U4)]int dwEnabledOptions);
    }

    /// <summary>
    /// Page template: Print turns Width and Height, in millimetres, into the paper size, and
    /// PrintData draws the ConfigData fields on every page in list order.
    /// </summary>
    public class UptPrintConfig
    {
        private string _name;
        private double _width;
        private double _height;
        private List<UptPrintConfigData> _configData;
        public string Name
        {
            get { return _name; }
            set { _name = value; }
        }
        public double Width
        {
            get { return _width; }
            set { _width = value; }
        }
        public double Height
        {
            get { return _height; }
            set { _height = value; }
        }
        public List<UptPrintConfigData> ConfigData
        {
            get { return _configData; }
            set { _configData = value; }
        }
    }

    /// <summary>
    /// One template field: where and how to draw one record value. Left, Top, Width, Height and
    /// Spacing are used directly as page drawing units.
    /// </summary>
    public class UptPrintConfigData
    {

        private string _name;
        /// <summary>
        /// Top and Left place the field's anchor point before the offsets are added.
        /// </summary>
        private int _top;
        private int _left;
        private int _fontSize;
        private bool _bold;
        private string _fontName;
        private bool _multiline;
        /// <summary>
        /// Width and Height form a box only when both are positive. 金额大写 also uses Width alone as
        /// the distance to its rightmost character, and barcodes take both as their size.
        /// </summary>
        private int _width;
        private int _height;
        /// <summary>
        /// Selects the drawing case in PrintData by exact match against its case labels; anything
        /// else prints as plain text.
        /// </summary>
        private string _dataType;
        /// <summary>
        /// A .NET date or numeric format for 日期 and 金额, and filler characters for 金额大写.
        /// </summary>
        private string _formatString;
        private string _value;
        private int _spacing;
        private bool _cfalse;
        private StringAlignment _alignment;
        /// <summary>
        /// Name of a BarcodeLib TYPE member, matched ignoring case; null skips a 条形码 field.
        /// </summary>
        private string _codeType;
        /// <summary>
        /// Key into each record, lower-cased before lookup.
        /// </summary>
        public string Name
        {
            get { return _name; }
            set { _name = value; }
        }
        /// <summary>
        /// 纵坐标
        /// </summary>
        public int Top
        {
            get { return _top; }
            set { _top = value; }
        }
        /// <summary>
        /// 横坐标
        /// </summary>
        public int Left
        {
            get { return _left; }
            set { _left = value; }
        }
        /// <summary>
        /// 字体大小
        /// </summary>
        public int FontSize
        {
            get { return _fontSize; }
            set { _fontSize = value; }
        }
        /// <summary>
        /// 字体是否加粗
        /// </summary>
        public bool Bold
        {
            get { return _bold; }
            set { _bold = value; }
        }
        /// <summary>
        /// 字体
        /// </summary>
        public string FontName
        {
            get { return _fontName; }
            set { _fontName = value; }
        }
        /// <summary>
        /// 是否允许多行
        /// </summary>
        public bool Multiline
        {
            get { return _multiline; }
            set { _multiline = value; }
        }
        /// <summary>
        /// 宽度
        /// </summary>
        public int Width
        {
            get { return _width; }
            set { _width = value; }
        }
        /// <summary>
        /// 高度
        /// </summary>
        public int Height
        {
            get { return _height; }
            set { _height = value; }
        }
        /// <summary>
        /// 打印数据类型
        /// </summary>
        public string DataType
        {
            get { return _dataType; }
            set { _dataType = value; }
        }
        /// <summary>
        /// 显示样式字符串
        /// </summary>
        public string FormatString
        {
            get { return _formatString; }
            set { _formatString = value; }
        }

        /// <summary>
        /// When not empty, replaces the record's value on every page; for 图片 it holds the image
        /// path.
        /// </summary>
        public string Value
        {
            get { return _value; }
            set { _value = value; }
        }

        /// <summary>
        /// Step between characters for 邮编 (0 means 20) and 金额大写, and the shift of the false-value
        /// tick for 是否.
        /// </summary>
        public int Spacing
        {
            get { return _spacing; }
            set { _spacing = value; }
        }
        /// <summary>
        /// Read only by the 是否 case.
        /// </summary>
        public bool Cfalse
        {
            get { return _cfalse; }
            set { _cfalse = value; }
        }
        /// <summary>
        /// Horizontal text alignment; the default Near aligns text left from the point or within
        /// the box.
        /// </summary>
        public StringAlignment Alignment
        {
            get { return _alignment; }
            set { _alignment = value; }
        }
        /// <summary>
        /// 条形码样式
        /// </summary>
        public string CodeType
        {
            get { return _codeType; }
            set { _codeType = value; }
        }
    }
}
