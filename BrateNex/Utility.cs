/*
 * Converts loosely typed values: objects become strings, with null giving an empty string, and
 * strings become dates, doubles or ints, with null when the text does not parse. Parsing goes
 * through the framework's TryParse with the current culture, so a null or empty string gives null
 * instead of throwing. The overloads that take a default call the null-returning form and put the
 * default in place of null, so although they are typed nullable they never return null.
 */
using System;

namespace BrateNex
{
    /// <summary>
    /// 类型转换
    /// </summary>
    public static class Utility
    {
        /// <summary>
        /// 转为字符串，null 返回空字符串
        /// </summary>
        public static string ToString(object value)
        {
            return null == value ? "" : value.ToString();
        }

        /// <summary>
        /// 转为日期，不是日期返回 null
        /// </summary>
        public static DateTime? ToDateTime(string value)
        {
            DateTime result;
            if (DateTime.TryParse(value, out result))
            {
                return result;
            }
            return null;
        }

        /// <summary>
        /// 转为数字，不是数字返回 null
        /// </summary>
        public static double? ToDouble(string value)
        {
            double result;
            if (double.TryParse(value, out result))
            {
                return result;
            }
            return null;
        }

        /// <summary>
        /// 转为数字，不是数字返回默认值
        /// </summary>
        public static double? ToDouble(string value, double defaultValue)
        {
            return ToDouble(value) ?? defaultValue;
        }

        /// <summary>
        /// 转为整数，不是整数返回 null
        /// </summary>
        public static int? ToInt(string value)
        {
            int result;
            if (int.TryParse(value, out result))
            {
                return result;
            }
            return null;
        }

        /// <summary>
        /// 转为整数，不是整数返回默认值
        /// </summary>
        public static int? ToInt(string value, int defaultValue)
        {
            // For example ToInt("12.5", -1) gives -1, because int.TryParse rejects a decimal
            // point.
            return ToInt(value) ?? defaultValue;
        }
    }
}
