// Stands in for xLua's XLua.LuaCallCSharpAttribute and XLua.GenFlag: a marker read only by xLua's code generator.
using System;

namespace XLua
{
    public enum GenFlag
    {
        No = 0
    }

    [AttributeUsage(AttributeTargets.Class | AttributeTargets.Struct | AttributeTargets.Interface | AttributeTargets.Enum | AttributeTargets.Delegate | AttributeTargets.Property | AttributeTargets.Field)]
    public class LuaCallCSharpAttribute : Attribute
    {
        public LuaCallCSharpAttribute(GenFlag flag = GenFlag.No)
        {
        }
    }
}
