/*
 * Declares a repeatable assembly attribute whose constructor ignores its string, plus two empty
 * marker classes.
 */
using System;
namespace vc.cppcli.attributes.af
{
    [AttributeUsage(AttributeTargets.Assembly, AllowMultiple = true)]
    internal class CppInlineNamespaceAttribute : Attribute
    {
        public CppInlineNamespaceAttribute(string A_0)
        {
        }
    }
}
namespace vc.cppcli.modopts.af
{
	internal class IsChar16_t
	{
	}
	internal class IsChar32_t
	{
	}
}
