using System;
using System.Linq;

namespace DrareTra.Utilities
{
    /// <summary>
    /// 继承Attribute,自定义特性类，表示该Model类的描述
    /// </summary>
    [System.AttributeUsage(AttributeTargets.All)]
    public class DescAttribute : System.Attribute
    {
        public string Desc { get; set; }

        /// <summary>
        /// The description is fixed at construction; the setter still allows it to be replaced
        /// later.
        /// </summary>
        public DescAttribute(string desc)
        {
            this.Desc = desc;
        }
    }
}
