// Stand-in for Unity's WWWForm: text fields sent as an application/x-www-form-urlencoded body.
using System;
using System.Collections.Generic;
using System.Text;

namespace UnityEngine
{
	public class WWWForm
	{
		readonly StringBuilder fields = new StringBuilder();

		public void AddField(string fieldName, string value)
		{
			if (fields.Length > 0)
				fields.Append('&');
			fields.Append(Uri.EscapeDataString(fieldName)).Append('=').Append(Uri.EscapeDataString(value));
		}

		/// <summary>
		/// The encoded body.
		/// </summary>
		public byte[] data
		{
			get { return Encoding.UTF8.GetBytes(fields.ToString()); }
		}

		/// <summary>
		/// The headers that go with the body.
		/// </summary>
		public Dictionary<string, string> headers
		{
			get { return new Dictionary<string, string> { { "Content-Type", "application/x-www-form-urlencoded" } }; }
		}
	}
}
