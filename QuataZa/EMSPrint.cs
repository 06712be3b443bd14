/*
 * Queues shipping records for sender and receiver and prints them, one record per page, as text at
 * fixed positions on a custom paper size. A caller adds records with AddPrintData, may set
 * preview, and then calls print. print first reloads the printer name and the x/y offsets from a
 * semicolon-separated config file through getConfig. The PrintPage handler then drains the shared
 * printData list from its front, and every string is drawn through DrawText, which shifts it by
 * those offsets. SetConfig writes the offsets and printer name back, and getPrintList reports the
 * installed printers as a JSON-style string.
 */
using System;
using System.Collections.Generic;
using System.Drawing;
using System.Runtime.CompilerServices;
using System.Runtime.InteropServices;
using System.Security.Permissions;
using System.Windows.Forms;
using System.Drawing.Printing;
using System.IO;

namespace QuataZa
{
    /// <summary>
    /// The fixed Guid gives the class a stable COM class identity, so a registered host can create
    /// it by that identifier.
    /// </summary>
    [Guid("8D5BEE74-1212-459b-88E5-1EFBA2A24779")]
    public class EMSPrint: IObjectSafety
    {
        /// <summary>
        /// Offsets read from the config keys x and y; DrawText adds mypw/myph to them and
        /// multiplies by 4, so x=15 and y=8 mean no shift at all.
        /// </summary>
        public int pw = 0;
        public int ph = 0;
        public string printName = "";
        public string sendCompany2 = "";
        public string sendProducts = "";

        /// <summary>
        /// When true, print opens a preview dialog instead of sending the pages straight to the
        /// printer.
        /// </summary>
        public bool preview = false;
        /// <summary>
        /// Queue shared by the print path: AddPrintData appends, pd_PrintPage removes from the
        /// front, and print refills it from a snapshot at each BeginPrint.
        /// </summary>
        private List<EmsPrintData> printData = new List<EmsPrintData>();

        private static int mypw = -15;
        private static int myph = -8;
        // object safety
        private const string _IID_IDispatch = "{00020400-0000-0000-C000-000000000046}";
        private const string _IID_IDispatchEx = "{A6EF9860-C720-11D0-9337-00A0C90DCAA9}";
        private const string _IID_IPersistStorage = "{0000010A-0000-0000-C000-000000000046}";
        private const string _IID_IPersistStream = "{00000109-0000-0000-C000-000000000046}";
        private const string _IID_IPersistPropertyBag = "{37D84F60-42CB-11CE-8135-00AA004BB851}";

        // MSHTML host safety flags

        private const Int32 INTERFACESAFE_FOR_UNTRUSTED_CALLER = 0x00000001;
        private const Int32 INTERFACESAFE_FOR_UNTRUSTED_DATA = 0x00000002;

        // standard HRESULT return values

        private const Int32 S_OK = 0;
        private const Int32 E_FAIL = unchecked((int)0x80004005);  // -2147467259
        private const Int32 E_NOINTERFACE = unchecked((int)0x80004002);  //-2147467262

        // /object safety

        // flags to allow overriding default safety settings
        private bool _fSafeForScripting = true;
        private bool _fSafeForInitializing = true;

        /// <summary>
        /// Reports the option bits for a requested interface: both flags as supported, plus one
        /// enabled flag per group. Dispatch interfaces get the caller flag, persistence interfaces
        /// get the data flag, and any other IID returns E_NOINTERFACE.
        /// </summary>
        public int GetInterfaceSafetyOptions(ref Guid riid, ref
        int pdwSupportedOptions, ref int pdwEnabledOptions)
        {
            int retval = E_FAIL;

            // Format "B" yields the braced form, and ToUpper makes it match the uppercase
            // constants, e.g. "{00020400-0000-0000-C000-000000000046}" for IDispatch.
            string iid = riid.ToString("B").ToUpper();

            // Set before the switch, so both flags are reported as supported even for an IID that
            // ends in E_NOINTERFACE.
            pdwSupportedOptions = (INTERFACESAFE_FOR_UNTRUSTED_CALLER |
                                    INTERFACESAFE_FOR_UNTRUSTED_DATA);

            switch (iid)
            {
                case _IID_IDispatch:
                case _IID_IDispatchEx:
                    retval = S_OK;
                    pdwEnabledOptions = 0;
                    if (_fSafeForScripting == true)
                        pdwEnabledOptions = INTERFACESAFE_FOR_UNTRUSTED_CALLER;
                    break;
                case _IID_IPersistStorage:
                case _IID_IPersistStream:
                case _IID_IPersistPropertyBag:
                    retval = S_OK;
                    pdwEnabledOptions = 0;
                    if (_fSafeForInitializing == true)
                        pdwEnabledOptions = INTERFACESAFE_FOR_UNTRUSTED_DATA;
                    break;
                default:
                    retval = E_NOINTERFACE;
                    break;
            }

            return retval;
        }

        /// <summary>
        /// Accepts a request only when the masked options equal exactly the single flag of the
        /// interface's group and that group's field is true. For IDispatch, mask 3 with enabled 1
        /// gives 1 and returns S_OK, while enabled 3 gives 3 and returns E_FAIL. Enabled 0 also
        /// fails.
        /// </summary>
        public int SetInterfaceSafetyOptions(ref Guid riid,
                               int dwOptionSetMask, int dwEnabledOptions)
        {
            int retval = E_FAIL;

            string iid = riid.ToString("B").ToUpper();
            switch (iid)
            {
                case _IID_IDispatch:
                case _IID_IDispatchEx:
                    if (((dwEnabledOptions & dwOptionSetMask) ==
                                            INTERFACESAFE_FOR_UNTRUSTED_CALLER) &&
                                            (_fSafeForScripting == true))
                        retval = S_OK;
                    break;
                case _IID_IPersistStorage:
                case _IID_IPersistStream:
                case _IID_IPersistPropertyBag:

                    if (((dwEnabledOptions & dwOptionSetMask) ==
                                            INTERFACESAFE_FOR_UNTRUSTED_DATA) &&
                                            (_fSafeForInitializing == true))
                        retval = S_OK;


                    break;
                default:
                    retval = E_NOINTERFACE;
                    break;
            }

            return retval;
        }


        public void ClearData()
        {
            try
            {
                if (printData != null || printData.Count > 0)
                {
                    printData.Clear();
                }
            }
            catch { }
        }


        /// <summary>
        /// Copies the sixteen strings into a new record and appends it to printData. It returns 0
        /// on success and -1 if anything throws. Nothing is printed until print is called.
        /// </summary>
        public int AddPrintData(
            string sendName,
            string sendPhone,
            string sendCompany,
            string sendAdd,
            string orderId,
            string sendPostCode,
            string receiverName,
            string receiverTel,
            string receiverPhone,
            string receiverCompany,
            string receiverAdd,
            string receiverPostCode,
            string receiverRemark,
            string jxd,
            string xuhao,
            string codMoney
            )
        {

            int status = 0;
            try
            {
                EmsPrintData data = new EmsPrintData();
                data.sendName = sendName;
                data.sendPhone = sendPhone;
                data.sendCompany = sendCompany;
                data.sendAdd = sendAdd;
                data.orderId = orderId;
                data.sendPostCode = sendPostCode;
                data.receiverName = receiverName;
                data.receiverTel = receiverTel;
                data.receiverPhone = receiverPhone;
                data.receiverCompany = receiverCompany;
                data.receiverAdd = receiverAdd;
                data.receiverPostCode = receiverPostCode;
                data.receiverRemark = receiverRemark;
                // The jxd argument is stored under bch, which PrintEms draws first, near the top
                // left.
                data.bch = jxd;
                data.xuhao = xuhao;
                data.codMoney = codMoney;
                printData.Add(data);                
            }
            catch
            {
                status = -1;
            }

            return status;
        }



        /// <summary>
        /// Builds a JSON-style object by hand: two printers A and B give
        /// {"count":"2","name0":"A","name1":"B"}. The comma goes after every entry but the last,
        /// and no printers gives {"count":"0"}.
        /// </summary>
        public string getPrintList()
        {
            PrinterSettings.StringCollection ps = System.Drawing.Printing.PrinterSettings.InstalledPrinters;
            string p = "{";
            int count = ps.Count;
            if (count > 0)
            {
                p += @"""count"":""" + count + @""",";
                for (int i = 0; i < count; i++)
                {
                    // Backslashes are doubled before quotes are escaped, so a name like \\srv\P
                    // becomes \\\\srv\\P and the string still parses.
                    string pname = ps[i].Replace(@"\", @"\\").Replace(@"""", @"\""");
                    if (i != count - 1)
                    {
                        p += @"""name" + i + @""":""" + pname + @""",";
                    }
                    else
                    {
                        p += @"""name" + i + @""":""" + pname + @"""";
                    }
                }
                p += "}";
            }
            else
            {
                p = @"{""count"":""0""}";
            }
            return p;
        }

        /// <summary>
        /// Converts through Convert.ToInt32 and returns 0 when the conversion throws, so bad config
        /// values become 0 instead of failing the load.
        /// </summary>
        private int getInt(object obj)
        {
            int value = 0;
            try
            {
                 value = Convert.ToInt32(obj);
            }
            catch { }
            return value;
        }

        private double getDouble(object obj)
        {
            double value = 0;
            try
            {
                value = Convert.ToDouble(obj);
            }
            catch { }
            return value;
        }

        /// <summary>
        /// Parses entries like "x=5;y=3;printname=P" with trimmed, case-insensitive keys and
        /// ignores entries without '='. If the file is missing, it returns false and leaves the
        /// fields unchanged. Otherwise it returns true when printName is non-empty afterwards,
        /// which includes a value set earlier when the file has no printname key.
        /// </summary>
        public bool getConfig()
        {
            bool bl = false;
            string filepath = @"C:\bratenex\uleemsprintconfig.txt";
            if (File.Exists(filepath))
            {
                StreamReader streamReader = null;
                try
                {
                    streamReader = new StreamReader(filepath);
                    string text = streamReader.ReadToEnd();
                    string[] i = text.Split(';');
                    foreach (string j in i)
                    {
                        // Only s[1] is used, so anything after a second '=' is lost. A ';' inside
                        // a printer name likewise splits the entry in two.
                        string[] s = j.Split('=');
                        if (s.Length > 1)
                        {
                            if (s[0].Trim().ToLower() == "x")
                            {
                                this.pw = this.getInt(s[1].Trim());
                            }
                            if (s[0].Trim().ToLower() == "y")
                            {
                                this.ph = this.getInt(s[1].Trim());
                            }
                            if (s[0].Trim().ToLower() == "printname")
                            {
                                this.printName = s[1].Trim();
                            }

                        }
                    }
                    if (!string.IsNullOrEmpty(this.printName))
                    {
                        bl = true;
                    }

                }
                catch
                {
                    bl = false;
                }
                finally
                {
                    if (null != streamReader)
                    {
                        streamReader.Close();
                        streamReader = null;
                    }
                }
            }
            return bl;
        }

        /// <summary>
        /// Overwrites the config file with the current pw, ph and printName, in the format
        /// getConfig reads. It returns true only if every step succeeded.
        /// </summary>
        public bool SetConfig()
        {
            bool bl = false;
            try
            {
                string filedir = @"C:\bratenex";
                if (!Directory.Exists(filedir))
                {
                    Directory.CreateDirectory(filedir);
                }
                string str = "x="+ pw + ";y=" + ph + ";printname=" + printName;
                string filepath = @"C:\bratenex\uleemsprintconfig.txt";
                StreamWriter streamWriter = new StreamWriter(filepath, false);
                streamWriter.Write(str);
                streamWriter.Close();
                bl = true;
            }
            catch
            {

            }
            return bl;
        }


        /// <summary>
        /// Returns 0 when printing or preview completes, 1 when the print or preview call throws
        /// (its catch is empty), and 3 when setup itself throws. Records are consumed by
        /// pd_PrintPage, so after a full run the queue is empty.
        /// </summary>
        public int print()
        {
            //打印状态 0=成功 1=标签打印组件内部错误
            int status = 1;
            try
            {
                // Reloading here means offsets and printer name come from the file, if present,
                // overriding any values the caller set beforehand.
                getConfig();
                PrintPreviewDialog ppd = new PrintPreviewDialog();
                PrintDocument pd = new PrintDocument();  //声明打印
                // StandardPrintController prints without the progress dialog that Windows Forms
                // shows by default.
                pd.PrintController = new StandardPrintController();

                pd.PrintPage += new PrintPageEventHandler(this.pd_PrintPage);
                //预览与预览中的打印都从全部标签开始
                List<EmsPrintData> queued = new List<EmsPrintData>(printData);
                // BeginPrint fires for the preview render and again for printing from the preview.
                // Restoring the snapshot each time lets both passes start from the first record,
                // since pd_PrintPage removes records as it goes.
                pd.BeginPrint += delegate { printData = new List<EmsPrintData>(queued); };
                int width = 220;
                int height = 126;
                // PaperSize takes hundredths of an inch: 220 mm * 100 / 25.4 = 866.1, truncated to
                // 866.
                width = (int)((width * 100) / 25.4);
                // The height is fixed at 500 hundredths, that is five inches, overriding the value
                // set just above.
                height = 500;

                PaperSize papersize = new PaperSize("First custom size", width, height);
                pd.DefaultPageSettings.PaperSize = papersize;

                if (!String.IsNullOrEmpty(printName))
                {
                    pd.PrinterSettings.PrinterName = printName;//打印设备的名称    
                }

                ppd.UseAntiAlias = true;
                ppd.Document = pd;

                try
                {

                    // status becomes 0 only if ShowDialog or Print returns without throwing.
                    if (preview == true)
                    {
                        ppd.ShowDialog();
                    }
                    else
                    {
                        pd.Print();
                    }
                    status = 0;
                }
                catch
                {

                }
                ppd.Dispose();
                pd.Dispose();

            }
            catch
            {
                // 3 marks a failure while building the dialog, document or paper settings, before
                // any output was attempted.
                status = 3;
                return status;
            }
            return status;
        }

        private int getFontSizePx(int fontsize)
        {
            return fontsize / 72 * 96;
        }




        /// <summary>
        /// Draws one record at absolute positions, each adjusted by DrawText. Long addresses are
        /// wrapped by character count, postcodes are spaced out, and a positive codMoney adds a
        /// tick, the formatted amount and one character per digit.
        /// </summary>
        private void PrintEms(Graphics objGraphics,EmsPrintData data)
        {
            //寄件局(所)
            DrawText(objGraphics, new Point(100, 90), new Font("宋体", 10), data.bch);


            //序号
            DrawText(objGraphics, new Point(395, 85), new Font("宋体", 16, FontStyle.Bold), data.xuhao);

            //寄件人信息

            DrawText(objGraphics, new Point(139, 126), new Font("宋体", 10), data.sendName);
            DrawText(objGraphics, new Point(305, 126), new Font("宋体", 10), data.sendPhone);
            DrawText(objGraphics, new Point(150, 148), new Font("宋体", 10), data.sendCompany);
            string sendadd = data.sendAdd;

            // The sender address is cut into 20-character lines at y 170, 195 and 210, and the
            // third line takes the whole remainder. For example, 45 characters split into 20, 20
            // and 5.
            if (sendadd.Length > 20)
            {
                string value = "";
                value = sendadd.Substring(0, 20);
                DrawText(objGraphics, new Point(130, 170), new Font("宋体", 10), value);

                string sendadd2 = sendadd.Substring(20);

                if (sendadd2.Length > 20)
                {
                    value = sendadd2.Substring(0, 20);
                    DrawText(objGraphics, new Point(130, 195), new Font("宋体", 10), value);

                    string value2 = sendadd2.Substring(20);

                    DrawText(objGraphics, new Point(130, 210), new Font("宋体", 10), value2);

                }
                else
                {
                    DrawText(objGraphics, new Point(130, 195), new Font("宋体", 10), sendadd2);
                }

            }
            else
            {
                DrawText(objGraphics, new Point(130, 170), new Font("宋体", 10), sendadd);
            }

            if (!string.IsNullOrEmpty(data.sendPostCode))
            {
                //寄件人邮编
                string code = data.sendPostCode;
                int codlen = code.Length;
                string code2 = "";
                // Each postcode character is followed by two spaces, so "100000" is drawn as "1  0
                // 0  0  0  0  " to spread the digits.
                for (int j=0;j<codlen;j++)
                {
                    code2 = code2 + code.Substring(j, 1) + "  ";
                }

                DrawText(objGraphics, new Point(355, 205), new Font("宋体", 10), code2);
            }

            DrawText(objGraphics, new Point(150, 205), new Font("宋体", 10), data.orderId);
            DrawText(objGraphics, new Point(139, 245), new Font("宋体", 10), data.receiverName);
            DrawText(objGraphics, new Point(305, 240), new Font("宋体", 10), data.receiverTel);
            DrawText(objGraphics, new Point(305, 250), new Font("宋体", 10), data.receiverPhone);
            DrawText(objGraphics, new Point(150, 270), new Font("宋体", 10), data.receiverCompany);
            string receiveradd = data.receiverAdd;
            // The receiver address wraps once: the first 25 characters at y 292, and all the rest,
            // however long, at y 314.
            if (receiveradd.Length > 25)
            {
                string value = "";
                value = receiveradd.Substring(0, 25);
                DrawText(objGraphics, new Point(130, 292), new Font("宋体", 10), value);
                value = receiveradd.Substring(25);
                DrawText(objGraphics, new Point(130, 314), new Font("宋体", 10), value);
            }
            else
            {
                DrawText(objGraphics, new Point(130, 292), new Font("宋体", 10), receiveradd);
            }


            if (!string.IsNullOrEmpty(data.receiverPostCode))
            {
                //收件人邮编
                string code = data.receiverPostCode;
                int codlen = code.Length;
                string code2 = "";
                for (int j = 0; j < codlen; j++)
                {
                    code2 = code2 + code.Substring(j, 1) + "  ";
                }

                DrawText(objGraphics, new Point(355, 355), new Font("宋体", 10), code2);
            }


            // The "1" and the tick below are drawn for every record, whatever its data.
            DrawText(objGraphics, new Point(125, 405), new Font("宋体", 10), "1");


            //1 重要快件  √
            DrawText(objGraphics, new Point(195, 440), new Font("宋体", 12), "√");



            DrawText(objGraphics, new Point(690, 409), new Font("宋体", 12), data.receiverRemark);

            // codMoney goes through getDouble, so text that does not parse counts as 0 and nothing
            // in this block is drawn.
            if (!string.IsNullOrEmpty(data.codMoney))
            {
                //保价
                double money = getDouble(data.codMoney);
                if (money > 0)
                {
                    DrawText(objGraphics, new Point(480, 200), new Font("宋体", 12), "√");
                    // Format "###,##0.00" groups thousands and keeps two decimals, e.g. 1234.25
                    // becomes "1,234.25".
                    DrawText(objGraphics, new Point(556, 200), new Font("宋体", 12), money.ToString("###,##0.00"));
                    //保价金额大写
                    Point p = new Point(635, 220);
                    // Format "0" rounds to a whole number, so only the integer part is written out
                    // as characters.
                    string number = money.ToString("0");

                    // There are at least six slots, filled from the units digit upward. Slots with
                    // no digit stay null and are drawn as "X".
                    string[] numlist = new string[Math.Max(6, number.Length)];
                    int x = p.X;
                    int y = p.Y;
                    for (int i = 0; i < number.Length; i++)
                    {
                        int index = number.Length - 1 - i;
                        string num = number.Substring(index, 1);
                        numlist[i] = this.GetDx(num);
                    }

                    for (int i = 0; i < numlist.Length; i++)
                    {

                        string num = "X";
                        if (!string.IsNullOrEmpty(numlist[i]))
                        {
                            num = numlist[i];
                        }
                        if (i > 0)
                        {
                            // Each slot is drawn 28 units left of the previous one. For 1234, the
                            // digits 4, 3, 2 and 1 land at x 635, 607, 579 and 551, and "X" fills
                            // 523 and 495.
                            x = x - 28;
                        }
                        DrawText(objGraphics, new Point(x, y), new Font("宋体", 12), num);
                    }

                }
            }



        }

        /// <summary>
        /// Maps one digit character to its Chinese capital numeral. Any other input gives an empty
        /// string.
        /// </summary>
        private string GetDx(string num)
        {
            string str = "";
            switch (num)
            {
                case "0":
                    str = "零";
                    break;
                case "1":
                    str = "壹";
                    break;
                case "2":
                    str = "贰";
                    break;
                case "3":
                    str = "叁";
                    break;
                case "4":
                    str = "肆";
                    break;
                case "5":
                    str = "伍";
                    break;
                case "6":
                    str = "陸";
                    break;
                case "7":
                    str = "柒";
                    break;
                case "8":
                    str = "捌";
                    break;
                case "9":
                    str = "玖";
                    break;
            }

            return str;
        }




        /// <summary>
        /// One queued record; every field defaults to "" so unset parts draw nothing.
        /// </summary>
        class EmsPrintData
        {
            public string bch = "";
            public string xuhao = "";
            public string sendName ="";
            public string sendPhone="";
            public string sendCompany="";
            public string sendAdd="";
            public string orderId="";
            public string sendPostCode="";
            public string receiverName="";
            public string receiverTel="";
            public string receiverPhone="";
            public string receiverCompany="";
            public string receiverAdd="";
            public string receiverPostCode="";
            public string receiverRemark = "";
            public string codMoney = "";
        }


        /// <summary>
        /// Prints exactly one record per page: it takes the head of the queue, draws it and removes
        /// it. With an empty queue it draws nothing and ends the job.
        /// </summary>
        private void pd_PrintPage(object sender, System.Drawing.Printing.PrintPageEventArgs e)
        {
            if (printData.Count > 0)
            {

                Graphics objGraphics = e.Graphics;
                EmsPrintData data = this.printData[0];
                PrintEms(objGraphics, data);
                this.printData.RemoveAt(0);

                // HasMorePages is set only while records remain, so the job ends after the page of
                // the last record.
                if (printData.Count > 0)
                {
                    e.HasMorePages = true;
                }
            }
        }

  

        private void DrawMoney(Graphics objGraphics, Point p, double money)
        {
            int intVal1 = (int)money;
            int intVal2 = (int)(money * 100) - intVal1 * 100;

            Point p2 = p;//小数点后

            p2.X = p2.X - 14;

            Point p1 = p;//整数

            p1.X = p1.X + 10;

            string val1 = intVal2.ToString("00");


            //再计算第二个小数
            for (int i = 0; i < 2; i++)
            {
                p2.X = p2.X + 26;
                DrawText(objGraphics, p2, new Font("宋体", 9), val1.Substring(i, 1));
            }



            //再计算第1个数
            string val2 = intVal1.ToString();
            for (int i = val2.Length - 1; i >= 0; i--)
            {
                p1.X = p1.X - 27;
                DrawText(objGraphics, p1,new Font("宋体",9), val2.Substring(i, 1));
            }

            if (val2.Length < 9)
            {
                p1.X = p1.X - 27;
                DrawText(objGraphics, p1, new Font("宋体", 9), "￥");
            }




        }



        /// <summary>
        /// Shifts the point by (pw + mypw) * 4 and (ph + myph) * 4 before drawing. For example,
        /// config x=20 moves text (20 - 15) * 4 = 20 units right, and y=0 moves it (0 - 8) * 4 = 32
        /// units up.
        /// </summary>
        private void DrawText(Graphics g, Point point, Font font, string value)
        {
            Brush brush = new SolidBrush(Color.Black);
            int X = (pw + mypw) * 4;
            int Y = (ph + myph) * 4;
            point.X = point.X + X;
            point.Y = point.Y + Y;

            g.DrawString(value, font, brush, point.X, point.Y);
            brush.Dispose();
            // The font passed in is disposed here, so every call must get its own Font instance,
            // as PrintEms does by creating one per call.
            font.Dispose();
        }

        private void DrawLine(Graphics objGraphics)
        {
            objGraphics.FillRectangle(Brushes.Black, 1, 1, 1, 100);
            objGraphics.FillRectangle(Brushes.Black, 1, 1, 100, 1);
        }

    }

    /// <summary>
    /// COM interface used by script hosts to ask an object which options it allows per interface.
    /// PreserveSig makes the int results the HRESULTs returned to COM, rather than having them
    /// turned into exceptions.
    /// </summary>
    [ComImport, Guid("CB5BDC81-93C1-11CF-8F20-00805F2CD064"), InterfaceType(ComInterfaceType.InterfaceIsIUnknown)]
    public interface IObjectSafety
    {
        [MethodImplAttribute(MethodImplOptions.PreserveSig)]
        int GetInterfaceSafetyOptions(ref Guid riid,
                             [MarshalAs(UnmanagedType.U4)] ref int pdwSupportedOptions,
                             [MarshalAs(UnmanagedType.U4)] ref int pdwEnabledOptions);

        [MethodImplAttribute(MethodImplOptions.PreserveSig)]
        int SetInterfaceSafetyOptions(ref Guid riid,
                             [In, MarshalAs(UnmanagedType.U4)] int dwOptionSetMask,
                             [In, MarshalAs(UnmanagedType.U4)] int dwEnabledOptions);
    }
}
