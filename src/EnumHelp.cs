/*
 * Returns the DescriptionAttribute text of a named enum member, using the first matching member
 * and attribute; a member lacking the attribute throws.
 */
using System;
using System.ComponentModel;

namespace branoria
{
    public class EnumHelp
    {
        public EnumHelp()
        {
        }

        public static string GetDescription(Type enumType, string item)
        {
            var members = enumType.GetMember(item);
            var attributes = members[0].GetCustomAttributes(typeof(DescriptionAttribute), false);
            return ((DescriptionAttribute)attributes[0]).Description;
        }
    }

}
