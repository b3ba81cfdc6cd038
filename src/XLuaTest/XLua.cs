/*
 * Declares two empty parent classes with one child each, all exposed to Lua through xLua's
 * LuaCallCSharp attribute.
 */
namespace XLuaTest
{

[XLua.LuaCallCSharp(XLua.GenFlag.No)]
public class Foo1Parent
{
}

[XLua.LuaCallCSharp(XLua.GenFlag.No)]
public class Foo2Parent
{
}

[XLua.LuaCallCSharp(XLua.GenFlag.No)]
public class Foo1Child : Foo1Parent
{ 
}

[XLua.LuaCallCSharp(XLua.GenFlag.No)]
public class Foo2Child : Foo2Parent
{ 
}

}
