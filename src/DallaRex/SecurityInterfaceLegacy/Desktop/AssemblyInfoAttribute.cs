/*
 * Defines an attribute whose string argument is accepted and then discarded.
 */
using System;

namespace DallaRex.SecurityInterfaceLegacy.Desktop
{
    class AssemblyInfoAttribute : Attribute
    {
        public AssemblyInfoAttribute(string str)
        { }
    }
}
