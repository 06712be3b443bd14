/*
 * Calls a control's IObjectSafety methods through reflection, as a browser would, and checks the
 * answers for three interface IDs. For the dispatch ID, Get must return 0 with enabled options 1,
 * and for the persist-stream ID, 0 with options 2. Any other ID must return 0x80004002 with
 * options 0. Set, given the same options as both mask and value, must return the same code.
 */
using System;
using System.Reflection;
using Xunit;

namespace Tests
{
    /// <summary>
    /// 浏览器通过控件的 IObjectSafety 接口询问它是否可安全脚本化、可安全初始化
    /// </summary>
    public static class SafetyHandshake
    {
        public static void Check(object control)
        {
            Type safety = control.GetType().GetInterface("IObjectSafety");
            MethodInfo getOptions = safety.GetMethod("GetInterfaceSafetyOptions");
            MethodInfo setOptions = safety.GetMethod("SetInterfaceSafetyOptions");
            Guid dispatch = new Guid("00020400-0000-0000-C000-000000000046");
            Guid persistStream = new Guid("00000109-0000-0000-C000-000000000046");
            Guid other = new Guid("00000000-0000-0000-C000-000000000046");
            foreach (object[] expected in new[] { new object[] { dispatch, 0, 1 }, new object[] { persistStream, 0, 2 }, new object[] { other, unchecked((int)0x80004002), 0 } })
            {
                object[] args = { expected[0], 0, 0 };
                Assert.Equal(expected[1], getOptions.Invoke(control, args));
                Assert.Equal(expected[2], args[2]);
                Assert.Equal(expected[1], setOptions.Invoke(control, new object[] { expected[0], expected[2], expected[2] }));
            }
        }
    }
}
