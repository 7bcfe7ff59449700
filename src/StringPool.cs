namespace CaptchaService
{
	/// <summary>
	/// Holds the strings that the other classes ask for by number.
	/// </summary>
	public static class StringPool
	{
		/// <summary>The empty string.</summary>
		public static string PooledString096() { return ""; }

		/// <summary>The path separator of a URL.</summary>
		public static string PooledString123() { return "/"; }

		/// <summary>The decimal point of a JSON number.</summary>
		public static string PooledString173() { return "."; }

		/// <summary>The exponent mark of a JSON number.</summary>
		public static string PooledString174() { return "e"; }

		/// <summary>The upper case exponent mark of a JSON number.</summary>
		public static string PooledString175() { return "E"; }

		/// <summary>Major and minor version.</summary>
		public static string PooledString176() { return "{0}.{1}"; }

		/// <summary>Product name and version.</summary>
		public static string PooledString177() { return "{0} {1}"; }

		/// <summary>Two hex digits of a percent-encoded byte.</summary>
		public static string PooledString178() { return "{0:X2}"; }

		/// <summary>Between a form field's name and its value.</summary>
		public static string PooledString179() { return "="; }

		/// <summary>Between two form fields.</summary>
		public static string PooledString180() { return "&"; }

		/// <summary>The HTTP method that posts a form.</summary>
		public static string PooledString181() { return "POST"; }

		/// <summary>The content type of a posted form.</summary>
		public static string PooledString182() { return "application/x-www-form-urlencoded"; }

		/// <summary>The HTTP method that reads a resource.</summary>
		public static string PooledString183() { return "GET"; }

		/// <summary>The start of a redirect's header line.</summary>
		public static string PooledString184() { return "Location: "; }

		/// <summary>The end of a header line.</summary>
		public static string PooledString185() { return "\r\n"; }

		/// <summary>A redirect's body before the new path.</summary>
		public static string PooledString186() { return "<html><body>Moved to <a href=\""; }

		/// <summary>A redirect's body after the new path.</summary>
		public static string PooledString187() { return "\">this folder</a>.</body></html>\r\n"; }

		/// <summary>Between a directory's path and a default file's name.</summary>
		public static string PooledString188() { return "/"; }

		/// <summary>The extra header of a directory listing.</summary>
		public static string PooledString189() { return "Content-Type: text/html; charset=utf-8\r\n"; }

		/// <summary>A listing's start, with the directory path as its title.</summary>
		public static string PooledString190() { return "<html>\r\n<head>\r\n<title>{0}</title>\r\n"; }

		/// <summary>Closes a listing's head and opens its body.</summary>
		public static string PooledString191() { return "</head>\r\n<body>\r\n<font face=\"monospace\">\r\n"; }

		/// <summary>A listing's heading, with the directory path.</summary>
		public static string PooledString192() { return "<h2>{0}</h2>\r\n<hr>\r\n<PRE>\r\n"; }

		/// <summary>A listing's link to the parent directory.</summary>
		public static string PooledString193() { return "<a href=\"{0}\">Parent directory</a>\r\n\r\n"; }

		/// <summary>A listing's line for one file.</summary>
		public static string PooledString194() { return "{0:yyyy-MM-dd HH:mm} {1,14} <a href=\"{2}\">{3}</a>\r\n"; }

		/// <summary>A listing's line for one folder.</summary>
		public static string PooledString195() { return "{0:yyyy-MM-dd HH:mm}          &lt;dir&gt; <a href=\"{1}/\">{2}</a>\r\n"; }

		/// <summary>The parameter name of a file name.</summary>
		public static string PooledString196() { return "fileName"; }

		/// <summary>The parameter name of a file extension.</summary>
		public static string PooledString197() { return "extension"; }
	}
}
