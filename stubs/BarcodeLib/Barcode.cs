// 替代件：本机的 NuGet 不提供 BarcodeLib，此处只写 BrateNex 调用的成员，编码与绘制交给 ZXing.Net。
using System.Drawing;
using System.Text;
using ZXing;
using ZXing.Common;
using ZXing.Rendering;

namespace BarcodeLib
{
    /// <summary>
    /// 条形码类型
    /// </summary>
    public enum TYPE
    {
        EAN13,
        CODE39,
        CODE128
    }

    /// <summary>
    /// 条形码
    /// </summary>
    public class Barcode
    {
        /// <summary>
        /// 是否在条码下方显示文字
        /// </summary>
        public bool IncludeLabel = false;
        /// <summary>
        /// 上次编码的模块（1=条，0=空）
        /// </summary>
        public string EncodedValue = "";

        public Image Encode(TYPE iType, string StringToEncode)
        {
            return Encode(iType, StringToEncode, Color.Black, Color.White, 300, 150);
        }

        public Image Encode(TYPE iType, string StringToEncode, Color ForeColor, Color BackColor, int Width, int Height)
        {
            BarcodeWriter writer = new BarcodeWriter();
            writer.Format = iType == TYPE.EAN13 ? BarcodeFormat.EAN_13 : iType == TYPE.CODE39 ? BarcodeFormat.CODE_39 : BarcodeFormat.CODE_128;
            writer.Options = new EncodingOptions { Margin = 0, PureBarcode = true };
            BitMatrix modules = writer.Encode(StringToEncode);
            StringBuilder encoded = new StringBuilder();
            for (int x = 0; x < modules.Width; x++)
            {
                encoded.Append(modules[x, 0] ? '1' : '0');
            }
            EncodedValue = encoded.ToString();
            writer.Options = new EncodingOptions { Width = Width, Height = Height, Margin = 0, PureBarcode = !IncludeLabel };
            writer.Renderer = new BitmapRenderer { Foreground = ForeColor, Background = BackColor };
            return writer.Write(StringToEncode);
        }
    }
}
