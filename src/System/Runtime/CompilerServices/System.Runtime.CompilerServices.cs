/*
 * Declares an assembly-level attribute that may be applied several times; its constructor ignores
 * the assembly name passed to it.
 */
using System;
using System.CodeDom.Compiler;

namespace System.Runtime.CompilerServices
{
    [AttributeUsage(AttributeTargets.Assembly, AllowMultiple = true)]
    internal sealed class IgnoresAccessChecksToAttribute : Attribute
    {
        public IgnoresAccessChecksToAttribute(string assemblyName)
        {
        }
    }
}
