using System;
using System.ComponentModel;

namespace branoria
{
    public class EnumHelp
    {
        public EnumHelp()
        {
        }

        /// <summary>
        /// Returns the Description text of the member with this name. It throws if no member has
        /// that name or the member has no DescriptionAttribute.
        /// </summary>
        public static string GetDescription(Type enumType, string item)
        {
            var x = enumType.GetMember(item.ToString());
            var z = x[0].GetCustomAttributes(typeof(DescriptionAttribute), false);
            var e = ((DescriptionAttribute)z[0]).Description;
            return e;
        }
    }

}
