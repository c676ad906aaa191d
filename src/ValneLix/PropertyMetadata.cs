/*
 * Records a member's reflection info, whether it is a field, and its type.
 */
using System;
using System.Reflection;

namespace ValneLix
{
    internal struct PropertyMetadata
    {
        public MemberInfo Info;
        public bool      IsField;
        public Type      Type;
    }
}
