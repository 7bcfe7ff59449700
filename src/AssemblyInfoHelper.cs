using System;
using System.Reflection;

namespace CaptchaService
{
	/// <summary>
	/// Utility class for access the application's assembly.
	/// </summary>
	public static class AssemblyInfoHelper
	{
		/// <summary>
		/// Returns the product property of the current application.
		/// </summary>
		public static string ProductName
		{
			get { return GetAssemblyProp<AssemblyProductAttribute>(GetProduct); }
		}

		/// <summary>
		/// Returns the copyright property of the current application.
		/// </summary>
		public static string Copyright
		{
			get { return GetAssemblyProp<AssemblyCopyrightAttribute>(GetCopyright); }
		}

		/// <summary>
		/// Returns the company of the current application.
		/// </summary>
		public static string Company
		{
			get { return GetAssemblyProp<AssemblyCompanyAttribute>(GetCompany); }
		}

		/// <summary>
		/// Returns the description of the assembly.
		/// </summary>
		public static string Description
		{
			get { return GetAssemblyProp<AssemblyDescriptionAttribute>(GetDescription); }
		}

		/// <summary>
		/// Returns the major version of the current executable file.
		/// </summary>
		public static int MajorVersion
		{
			get { return Assembly.GetExecutingAssembly().GetName().Version.Major; }
		}

		/// <summary>
		/// Returns the minor version of the current application.
		/// </summary>
		public static int MinorVersion
		{
			get { return Assembly.GetExecutingAssembly().GetName().Version.Minor; }
		}

		/// <summary>
		/// Returns the product version of the curent application.
		/// </summary>
		public static string FormattedVersion
		{
			get { return String.Format(StringPool.PooledString176(), MajorVersion, MinorVersion); }
		}

		/// <summary>
		/// Returns the product name and version.
		/// </summary>
		public static string FullTitle
		{
			get { return String.Format(StringPool.PooledString177(), ProductName, FormattedVersion); }
		}

		/// <summary>
		/// Used internally to get an assembly property.
		/// </summary>
		private static string GetAssemblyProp<T>(Func<T, string> selector)
		{
			Object[] attributes = Assembly.GetExecutingAssembly().GetCustomAttributes(typeof(T), false);
			if (attributes.Length == 0)
			{
				return String.Empty;
			}
			T attribute = (T)attributes[0];
			return selector(attribute);
		}

		/// <summary>
		/// Reads the product from the attribute.
		/// </summary>
		/// <param name="attribute"></param>
		/// <returns></returns>
		private static string GetProduct(AssemblyProductAttribute attribute)
		{
			return attribute.Product;
		}

		/// <summary>
		/// Reads the copyright from the attribute.
		/// </summary>
		/// <param name="attribute"></param>
		/// <returns></returns>
		private static string GetCopyright(AssemblyCopyrightAttribute attribute)
		{
			return attribute.Copyright;
		}

		/// <summary>
		/// Reads the company from the attribute.
		/// </summary>
		/// <param name="attribute"></param>
		/// <returns></returns>
		private static string GetCompany(AssemblyCompanyAttribute attribute)
		{
			return attribute.Company;
		}

		/// <summary>
		/// Reads the description from the attribute.
		/// </summary>
		/// <param name="attribute"></param>
		/// <returns></returns>
		private static string GetDescription(AssemblyDescriptionAttribute attribute)
		{
			return attribute.Description;
		}
	}
}
