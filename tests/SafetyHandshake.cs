using System;
using Xunit;

namespace Tests
{
    /// <summary>
    /// 浏览器通过 IObjectSafety 询问控件是否可安全脚本化、可安全初始化
    /// </summary>
    public static class SafetyHandshake
    {
        public delegate int Get(Guid iid, out int enabled);

        public static void Check(Get get, Func<Guid, int, int> set)
        {
            Guid dispatch = new Guid("00020400-0000-0000-C000-000000000046");
            Guid persistStream = new Guid("00000109-0000-0000-C000-000000000046");
            Guid other = new Guid("00000000-0000-0000-C000-000000000046");
            int enabled;
            Assert.Equal(0, get(dispatch, out enabled));
            Assert.Equal(1, enabled);
            Assert.Equal(0, get(persistStream, out enabled));
            Assert.Equal(2, enabled);
            Assert.Equal(unchecked((int)0x80004002), get(other, out enabled));
            Assert.Equal(0, set(dispatch, 1));
            Assert.Equal(0, set(persistStream, 2));
            Assert.Equal(unchecked((int)0x80004002), set(other, 1));
        }
    }
}
