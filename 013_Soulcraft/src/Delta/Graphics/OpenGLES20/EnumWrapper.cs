/*
 * Wraps any Enum so that it converts implicitly back to Enum, to an int through EnumHelper, or to
 * OpenTK's ES20 All by a direct cast, so one value can serve APIs that expect either form.
 */
using Delta.Utilities.Helpers;
using System;
using System.Linq;

namespace Delta.Graphics.OpenGLES20
{
    public class EnumWrapper
    {
        private Enum internalValue;

        public EnumWrapper(Enum enumValue) { internalValue = enumValue; }

        public static implicit operator EnumWrapper(Enum enumValue) { return new EnumWrapper(enumValue); }
        public static implicit operator Enum(EnumWrapper enumValue) { return enumValue.internalValue; }
        public static implicit operator int(EnumWrapper enumValue) { return EnumHelper.ToInt(enumValue.internalValue); }
        public static implicit operator OpenTK.Graphics.ES20.All(EnumWrapper enumValue) { return (OpenTK.Graphics.ES20.All)enumValue.internalValue; }

        public override string ToString() { return internalValue.ToString(); }
    }
}
