// Stand-in for SimpleJSON (headless): JSON.Parse and node access, parsing handed to System.Text.Json
using System.Globalization;
using System.Text.Json;

namespace SimpleJSON
{
	public static class JSON
	{
		/// <summary>The parsed tree, or null when the text is not JSON.</summary>
		public static JSONNode Parse(string text)
		{
			if (string.IsNullOrEmpty(text)) return null;
			try
			{
				using (JsonDocument doc = JsonDocument.Parse(text))
				{
					return new JSONNode(doc.RootElement.Clone());
				}
			}
			catch (JsonException)
			{
				return null;
			}
		}
	}

	/// <summary>A value in the tree; a missing key or index gives an empty node (Value "", AsInt 0).</summary>
	public class JSONNode
	{
		private readonly JsonElement m_Element;
		private readonly bool m_Exists;

		internal JSONNode(JsonElement element)
		{
			m_Element = element;
			m_Exists = true;
		}

		private JSONNode()
		{
		}

		public JSONNode this[string key]
		{
			get
			{
				JsonElement child;
				return m_Exists && m_Element.ValueKind == JsonValueKind.Object && m_Element.TryGetProperty(key, out child) ? new JSONNode(child) : new JSONNode();
			}
		}

		public string Value
		{
			get
			{
				if (!m_Exists || m_Element.ValueKind == JsonValueKind.Null) return string.Empty;
				return m_Element.ValueKind == JsonValueKind.String ? m_Element.GetString() : m_Element.GetRawText();
			}
		}

		public int AsInt
		{
			get
			{
				double v;
				return double.TryParse(Value, NumberStyles.Float, CultureInfo.InvariantCulture, out v) ? (int)v : 0;
			}
		}

		public override string ToString()
		{
			return m_Exists ? m_Element.GetRawText() : string.Empty;
		}
	}
}
