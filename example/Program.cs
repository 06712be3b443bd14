/*
 * Runs the two print controls from the command line in place of a web page script. With ems first,
 * it builds an EMSPrint, shows its printer list, turns each later argument into one label and
 * prints them. With template, it loads a template file into a BrateNexTool, adds each record
 * argument and prints by template name. Any other input prints usage and exits with 1.
 */
using System;
using System.IO;
using BrateNex;
using QuataZa;

namespace Example
{
    /// <summary>
    /// 示例：代替网页脚本创建并调用两个打印控件
    /// </summary>
    public class Program
    {
        public static int Main(string[] args)
        {
            if (args.Length > 0 && args[0] == "ems")
            {
                EMSPrint ems = new EMSPrint();
                Console.WriteLine("getPrintList: " + ems.getPrintList());
                // --preview may stand anywhere among the labels, since it only has to be set
                // before print is called.
                for (int i = 1; i < args.Length; i++)
                {
                    if (args[i] == "--preview")
                    {
                        ems.preview = true;
                        continue;
                    }
                    // Each label argument needs at least sixteen |-separated fields in
                    // AddPrintData's order: fewer throws IndexOutOfRangeException, and extra ones
                    // are dropped.
                    string[] f = args[i].Split('|');
                    ems.AddPrintData(f[0], f[1], f[2], f[3], f[4], f[5], f[6], f[7], f[8], f[9], f[10], f[11], f[12], f[13], f[14], f[15]);
                }
                Console.WriteLine("print: " + ems.print());
                return 0;
            }
            if (args.Length > 2 && args[0] == "template")
            {
                BrateNexTool tool = new BrateNexTool();
                Console.WriteLine("LoadPrintTemplet: " + tool.LoadPrintTemplet(File.ReadAllText(args[1])));
                Console.WriteLine("GetPrintList: " + tool.GetPrintList());
                for (int i = 3; i < args.Length; i++)
                {
                    tool.AddPrintData(args[i]);
                }
                Console.WriteLine("Print: \"" + tool.Print(args[2]) + "\"");
                return 0;
            }
            Console.WriteLine("usage: Example.exe ems [--preview] \"f1|f2|...|f16\" ...");
            Console.WriteLine("       Example.exe template <template.json> <name> \"key=value||key=value\" ...");
            return 1;
        }
    }
}
