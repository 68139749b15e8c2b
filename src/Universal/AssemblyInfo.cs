using System.Reflection;

namespace Universal
{
    /// <summary>
    /// The program's assembly attributes.
    /// </summary>
    public static class AssemblyInfo
    {
        private static Assembly Program
        {
            get { return typeof(AssemblyInfo).Assembly; }
        }

        private static T Attribute<T>() where T : System.Attribute
        {
            object[] attributes = Program.GetCustomAttributes(typeof(T), false);
            return attributes.Length == 0 ? null : (T)attributes[0];
        }

        public static string AssemblyVersion
        {
            get { return Program.GetName().Version.ToString(); }
        }

        /// <summary>
        /// Major and minor version, e.g. "1.0".
        /// </summary>
        public static string AssemblyVersionshort
        {
            get { return Program.GetName().Version.ToString(2); }
        }

        public static string AssemblyProduct
        {
            get { AssemblyProductAttribute a = Attribute<AssemblyProductAttribute>(); return a == null ? "" : a.Product; }
        }

        public static string AssemblyCopyright
        {
            get { AssemblyCopyrightAttribute a = Attribute<AssemblyCopyrightAttribute>(); return a == null ? "" : a.Copyright; }
        }

        public static string AssemblyDescription
        {
            get { AssemblyDescriptionAttribute a = Attribute<AssemblyDescriptionAttribute>(); return a == null ? "" : a.Description; }
        }
    }
}
