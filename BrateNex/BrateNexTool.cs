/*
 * Exposes a COM-visible print control that a host script drives in steps. It loads a JSON
 * template, adds one or more rows of key/value print data, then prints against the shared UptPrint
 * instance. The template and the accumulated rows live on that one UptPrint object until replaced
 * or cleared. The X/Y offsets and printer name are saved per template name to a JSON config.txt
 * beside the executable: Print writes them, and a successful LoadPrintTemplet reads them back. The
 * IObjectSafety methods answer the host's queries about which interfaces accept script calls and
 * initialisation data.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using System.Drawing;
using System.Drawing.Printing;
using System.IO;
using System.Runtime.InteropServices;
using System.Text;
using System.Windows.Forms;
using Newtonsoft.Json;
using Newtonsoft.Json.Linq;

namespace BrateNex
{
    /// <summary>
    /// 打印控件
    /// </summary>
    [Guid("D7288FF4-0E0A-4c57-B775-EC49764A85E9")]
    public class BrateNexTool : IObjectSafety
    {
        /// <summary>
        /// Compared against riid.ToString("B").ToUpper(), so each IID must stay in upper-case
        /// braced form or its case label never matches.
        /// </summary>
        private const string _IID_IDispatch = "{00020400-0000-0000-C000-000000000046}";
        private const string _IID_IDispatchEx = "{A6EF9860-C720-11D0-9337-00A0C90DCAA9}";
        private const string _IID_IPersistStorage = "{0000010A-0000-0000-C000-000000000046}";
        private const string _IID_IPersistStream = "{00000109-0000-0000-C000-000000000046}";
        private const string _IID_IPersistPropertyBag = "{37D84F60-42CB-11CE-8135-00AA004BB851}";

        /// <summary>
        /// Bit flags: the Get method reports 1|2 = 3 as supported for every interface ID.
        /// </summary>
        private const int INTERFACESAFE_FOR_UNTRUSTED_CALLER = 1;
        private const int INTERFACESAFE_FOR_UNTRUSTED_DATA = 2;
        private const int S_OK = 0;
        private const int E_FAIL = -2147467259;
        private const int E_NOINTERFACE = -2147467262;

        /// <summary>
        /// Both flags start true and nothing in this class changes them, so the Get method enables
        /// the matching option for each recognised IID.
        /// </summary>
        private bool _fSafeForScripting = true;
        private bool _fSafeForInitializing = true;

        /// <summary>
        /// 打印机名称
        /// </summary>
        public string PrintName = "";
        /// <summary>
        /// X轴偏移量
        /// </summary>
        public int X = 0;
        /// <summary>
        /// Y轴偏移量
        /// </summary>
        public int Y = 0;

        /// <summary>
        /// Shared state for every public method: LoadPrintTemplet sets its _printConfig,
        /// AddPrintData appends to its _printData, ClearData empties it, and Print hands both to
        /// UptPrint.Print.
        /// </summary>
        private UptPrint PrintTool = new UptPrint();

        /// <summary>
        /// IDispatch/IDispatchEx get option 1 and the three persistence interfaces get option 2.
        /// Any other IID returns E_NOINTERFACE and leaves pdwEnabledOptions as it was passed in.
        /// </summary>
        public int GetInterfaceSafetyOptions(ref Guid riid, ref int pdwSupportedOptions, ref int pdwEnabledOptions)
        {
            int result = E_FAIL;
            string guid = riid.ToString("B").ToUpper();
            pdwSupportedOptions = INTERFACESAFE_FOR_UNTRUSTED_CALLER | INTERFACESAFE_FOR_UNTRUSTED_DATA;
            switch (guid)
            {
                case _IID_IDispatch:
                case _IID_IDispatchEx:
                    result = S_OK;
                    pdwEnabledOptions = 0;
                    if (_fSafeForScripting) pdwEnabledOptions = INTERFACESAFE_FOR_UNTRUSTED_CALLER;
                    break;
                case _IID_IPersistStorage:
                case _IID_IPersistStream:
                case _IID_IPersistPropertyBag:
                    result = S_OK;
                    pdwEnabledOptions = 0;
                    if (_fSafeForInitializing) pdwEnabledOptions = INTERFACESAFE_FOR_UNTRUSTED_DATA;
                    break;
                default:
                    result = E_NOINTERFACE;
                    break;
            }
            return result;
        }

        /// <summary>
        /// Succeeds only when the masked request equals exactly the one option this class enables
        /// for that interface. For IDispatch, mask 1 with enabled 1 gives 1 and S_OK, while mask 3
        /// with enabled 3 gives 3 and E_FAIL.
        /// </summary>
        public int SetInterfaceSafetyOptions(ref Guid riid, int dwOptionSetMask, int dwEnabledOptions)
        {
            int result = E_FAIL;
            string guid = riid.ToString("B").ToUpper();
            switch (guid)
            {
                case _IID_IDispatch:
                case _IID_IDispatchEx:
                    if ((dwEnabledOptions & dwOptionSetMask) == INTERFACESAFE_FOR_UNTRUSTED_CALLER && _fSafeForScripting)
                    {
                        result = S_OK;
                    }
                    break;
                case _IID_IPersistStorage:
                case _IID_IPersistStream:
                case _IID_IPersistPropertyBag:
                    if ((dwEnabledOptions & dwOptionSetMask) == INTERFACESAFE_FOR_UNTRUSTED_DATA && _fSafeForInitializing)
                    {
                        result = S_OK;
                    }
                    break;
                default:
                    result = E_NOINTERFACE;
                    break;
            }
            return result;
        }

        /// <summary>
        /// 添加打印数据（格式：key=value||key=value）
        /// </summary>
        /// <param name="printData"></param>
        public void AddPrintData(string printData)
        {
            Hashtable data = new Hashtable();
            // Each call adds one row. For "Name=Tom||age=5||bad||=x||a=b=c", "name"→"Tom",
            // "age"→"5" and "a"→"b=c" are kept. "bad" has no '=' and "=x" has an empty key, so
            // both are skipped.
            string[] parts = printData.Split(new string[] { "||" }, StringSplitOptions.None);
            foreach (string part in parts)
            {
                int index = part.IndexOf("=");
                if (index > -1)
                {
                    // Keys are lower-cased, so "Name" and "NAME" collide and the later value
                    // overwrites the earlier one. Values keep their case.
                    string key = part.Substring(0, index).ToLower();
                    string value = part.Substring(index + 1);
                    if (!string.IsNullOrEmpty(key))
                    {
                        data[key] = value;
                    }
                }
            }
            // A string with no usable pair adds nothing, so an empty row never reaches the
            // printer.
            if (data.Count > 0)
            {
                PrintTool._printData.Add(data);
            }
        }

        /// <summary>
        /// 打印
        /// </summary>
        /// <param name="name">模板名称</param>
        /// <returns>成功返回空字符串，否则返回错误信息</returns>
        public string Print(string name)
        {
            string result = "打印出错";
            try
            {
                // The template check comes first, so without a loaded template nothing is
                // persisted and no print is attempted.
                if (null == PrintTool._printConfig)
                {
                    result = "请设置打印模板";
                    return result;
                }
                PrintTool.OffsetYMm = Y;
                PrintTool.OffsetXMm = X;
                PrintTool.printName = PrintName;
                // Persists the current offsets and printer name under the given template name on
                // every print call. Its return value is ignored, so a failed save does not stop
                // the print.
                SetPrintConfig(name);
                string msg = "";
                bool flag = PrintTool.Print(out msg);
                if (!flag)
                {
                    result = msg;
                }
                else
                {
                    result = "";
                }
            }
            catch
            {
            }
            return result;
        }

        /// <summary>
        /// 加载打印模板（JSON）
        /// </summary>
        /// <param name="printTemplet"></param>
        /// <returns></returns>
        public bool LoadPrintTemplet(string printTemplet)
        {
            bool flag = false;
            try
            {
                UptPrintConfig config = new UptPrintConfig();
                config.ConfigData = new List<UptPrintConfigData>();
                // Expects a root object with name, width, height and a printData array. Reading
                // the array by casting makes a missing or non-array printData throw, which the
                // catch turns into false.
                JObject json = JObject.Parse(printTemplet);
                config.Name = GetJsonStr(json, "name");
                config.Width = Utility.ToDouble(GetJsonStr(json, "width"), 0d).Value;
                config.Height = Utility.ToDouble(GetJsonStr(json, "height"), 0d).Value;
                object printData = json["printData"];
                JArray items = (JArray)JsonConvert.DeserializeObject(printData.ToString());
                foreach (JToken item in items)
                {
                    UptPrintConfigData data = new UptPrintConfigData();
                    data.Name = GetJsonStr(item, "name");
                    data.Top = Utility.ToInt(GetJsonStr(item, "top"), 0).Value;
                    data.Left = Utility.ToInt(GetJsonStr(item, "left"), 0).Value;
                    data.FontSize = Utility.ToInt(GetJsonStr(item, "fontSize"), 0).Value;
                    // A missing or zero fontSize becomes 10, e.g. {"fontSize":"0"} prints at size
                    // 10.
                    data.FontSize = data.FontSize == 0 ? 10 : data.FontSize;
                    // Only the text "true" (any case) turns bold on; "1", "yes" or a missing key
                    // leave it off. Multiline follows the same rule.
                    string bold = GetJsonStr(item, "bold").ToLower();
                    if (bold == "true")
                    {
                        data.Bold = true;
                    }
                    else
                    {
                        data.Bold = false;
                    }
                    string multiline = GetJsonStr(item, "multiline").ToLower();
                    if (multiline == "true")
                    {
                        data.Multiline = true;
                    }
                    else
                    {
                        data.Multiline = false;
                    }
                    data.FontName = GetJsonStr(item, "fontName");
                    if (string.IsNullOrEmpty(data.FontName))
                    {
                        data.FontName = "宋体";
                    }
                    // An alignment other than left, center or right assigns nothing, so Alignment
                    // keeps UptPrintConfigData's own default.
                    string alignment = GetJsonStr(item, "alignment").ToLower();
                    if (alignment == "left")
                    {
                        data.Alignment = StringAlignment.Near;
                    }
                    if (alignment == "center")
                    {
                        data.Alignment = StringAlignment.Center;
                    }
                    if (alignment == "right")
                    {
                        data.Alignment = StringAlignment.Far;
                    }
                    data.DataType = GetJsonStr(item, "dataType").ToLower();
                    // The value is lower-cased, so whatever matches it against AddPrintData's
                    // lower-cased keys lines up case-insensitively.
                    data.Value = GetJsonStr(item, "value").ToLower();
                    data.FormatString = GetJsonStr(item, "formatString");
                    // Spacing is read from the "jg" key with 20 as the fallback argument, unlike
                    // the other integers which pass 0.
                    data.Spacing = Utility.ToInt(GetJsonStr(item, "jg"), 20).Value;
                    data.Width = Utility.ToInt(GetJsonStr(item, "width"), 0).Value;
                    data.Height = Utility.ToInt(GetJsonStr(item, "height"), 0).Value;
                    string cfalse = GetJsonStr(item, "cfalse").ToLower();
                    data.CodeType = GetJsonStr(item, "codeType");
                    // Accepts "1" or "true" (any case). Other text leaves Cfalse untouched rather
                    // than setting it false.
                    if (cfalse == "1" || cfalse == "true")
                    {
                        data.Cfalse = true;
                    }
                    config.ConfigData.Add(data);
                }
                // The new template replaces the old one even when it has no items, but the method
                // then returns false.
                PrintTool._printConfig = config;
                if (PrintTool._printConfig.ConfigData != null && PrintTool._printConfig.ConfigData.Count > 0)
                {
                    flag = true;
                }
            }
            catch
            {
            }
            if (flag)
            {
                // Runs only after a template with at least one item. It restores X, Y and
                // PrintName saved for that template name, overwriting values the caller set
                // beforehand.
                LoadPrintConfig(PrintTool._printConfig.Name);
            }
            return flag;
        }

        /// <summary>
        /// 获取打印机列表（以;分隔）
        /// </summary>
        /// <returns></returns>
        public string GetPrintList()
        {
            // For printers "A" and "B" this yields "A;B"; with none installed it returns "".
            PrinterSettings.StringCollection printers = PrinterSettings.InstalledPrinters;
            string result = "";
            int count = printers.Count;
            if (count > 0)
            {
                for (int i = 0; i < count; i++)
                {
                    string printer = printers[i];
                    if (string.IsNullOrEmpty(result))
                    {
                        result = printer;
                    }
                    else
                    {
                        result = result + ";" + printer;
                    }
                }
            }
            return result;
        }

        /// <summary>
        /// Creates a three-level directory chain one level at a time, each only if missing. Any
        /// failure is swallowed, so callers continue regardless.
        /// </summary>
        private void CreateDir()
        {
            string path = "C:\\Program Files";
            try
            {
                if (!Directory.Exists(path))
                {
                    Directory.CreateDirectory(path);
                }
                path += "\\MelvaRix";
                if (!Directory.Exists(path))
                {
                    Directory.CreateDirectory(path);
                }
                path += "\\BrateNex";
                if (!Directory.Exists(path))
                {
                    Directory.CreateDirectory(path);
                }
            }
            catch
            {
            }
        }

        /// <summary>
        /// 保存打印设置
        /// </summary>
        /// <param name="name">模板名称</param>
        /// <returns></returns>
        public bool SetPrintConfig(string name)
        {
            bool flag = false;
            bool found = false;
            List<TempConfig> configs = null;
            // config.txt sits in Application.StartupPath, not in the directory CreateDir builds.
            string configFile = Application.StartupPath + "\\config.txt";
            try
            {
                if (File.Exists(configFile))
                {
                    CreateDir();
                    string text = File.ReadAllText(configFile, Encoding.UTF8);
                    configs = (List<TempConfig>)JsonConvert.DeserializeObject(text, typeof(List<TempConfig>));
                    // Every entry whose name matches case-insensitively gets the current X, Y and
                    // PrintName, so duplicates all stay in step.
                    foreach (TempConfig config in configs)
                    {
                        if (config.name.ToLower() == name.ToLower())
                        {
                            config.x = X.ToString();
                            config.y = Y.ToString();
                            config.printname = PrintName;
                            found = true;
                        }
                    }
                    flag = true;
                }
            }
            catch
            {
                flag = false;
            }
            try
            {
                // If the file is absent or fails to deserialise, a fresh list is used, and the
                // write below replaces the file with just this template's entry.
                if (null == configs)
                {
                    configs = new List<TempConfig>();
                }
                if (!found)
                {
                    TempConfig config = new TempConfig();
                    config.x = X.ToString();
                    config.y = Y.ToString();
                    config.printname = PrintName;
                    config.name = name;
                    configs.Add(config);
                }
                // The returned flag reflects only this write, since the read phase's result is
                // overwritten here.
                string json = JsonConvert.SerializeObject(configs);
                File.WriteAllText(configFile, json, Encoding.UTF8);
                flag = true;
            }
            catch (Exception)
            {
                flag = false;
            }
            return flag;
        }

        /// <summary>
        /// 读取打印设置
        /// </summary>
        /// <param name="name">模板名称</param>
        public void LoadPrintConfig(string name)
        {
            try
            {
                CreateDir();
                string configFile = Application.StartupPath + "\\config.txt";
                string text = File.ReadAllText(configFile, Encoding.UTF8);
                List<TempConfig> configs = (List<TempConfig>)JsonConvert.DeserializeObject(text, typeof(List<TempConfig>));
                // When several entries share the name, the last one wins. A missing file or bad
                // JSON is swallowed and leaves X, Y and PrintName unchanged.
                foreach (TempConfig config in configs)
                {
                    if (config.name.ToLower() == name.ToLower())
                    {
                        X = Utility.ToInt(config.x, 0).Value;
                        Y = Utility.ToInt(config.y, 0).Value;
                        PrintName = config.printname;
                    }
                }
            }
            catch
            {
            }
        }

        /// <summary>
        /// 清空打印数据
        /// </summary>
        public void ClearData()
        {
            try
            {
                // Rows accumulate across AddPrintData calls and are not cleared by Print, so a
                // host must call this between jobs to avoid reprinting old rows.
                if (PrintTool._printData != null && PrintTool._printData.Count > 0)
                {
                    PrintTool._printData.Clear();
                }
            }
            catch
            {
            }
        }

        /// <summary>
        /// A missing key yields "". Double quotes are stripped from the token's text, so a value
        /// containing '"' loses those characters.
        /// </summary>
        private static string GetJsonStr(JObject obj, string key)
        {
            object value = obj[key];
            string result = "";
            if (null != value)
            {
                try
                {
                    result = value.ToString().Replace("\"", "");
                }
                catch
                {
                }
            }
            return result;
        }

        /// <summary>
        /// Same logic as the JObject overload, used for array items typed as JToken. The root
        /// object binds to the JObject overload instead.
        /// </summary>
        private static string GetJsonStr(JToken obj, string key)
        {
            object value = obj[key];
            string result = "";
            if (null != value)
            {
                try
                {
                    result = value.ToString().Replace("\"", "");
                }
                catch
                {
                }
            }
            return result;
        }

        /// <summary>
        /// Shape of each config.txt entry. Offsets are stored as strings and parsed back with
        /// Utility.ToInt on load.
        /// </summary>
        private class TempConfig
        {
            public string name;
            public string x;
            public string y;
            public string printname;
        }
    }
}
