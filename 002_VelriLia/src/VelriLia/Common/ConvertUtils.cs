using System.Text;

namespace VelriLia.Common
{
	public class ConvertUtils
	{
		public static string ConvertToDotFormat(string[] triplets)
		{
			if (triplets == null || triplets.Length == 0)
			{
				return GetEmptyGraphDot();
			}
			StringBuilder stringBuilder = new StringBuilder();
			stringBuilder.AppendLine("digraph {");
			stringBuilder.AppendLine("  node [shape=box, style=rounded];");
			stringBuilder.AppendLine();
			string[] array = triplets;
			foreach (string l in array)
			{
				if (string.IsNullOrWhiteSpace(l))
				{
					continue;
				}
				string[] array2 = l.Split(new char[1] { '|' });
				if (array2.Length == 3)
				{
					string text = EscapeDot(array2[0].Trim());
					string text2 = EscapeDot(array2[1].Trim());
					string text3 = EscapeDot(array2[2].Trim());
					if (!text.Equals(text2))
					{
						stringBuilder.AppendLine("  \"" + text + "\" [label=\"" + text + "\"];");
					}
					stringBuilder.AppendLine("  \"" + text + "\" -> \"" + text2 + "\" [label=\"" + text3 + "\"];");
				}
			}
			stringBuilder.AppendLine("}");
			return stringBuilder.ToString();
		}

		private static string EscapeDot(string l)
		{
			if (l == null)
			{
				return string.Empty;
			}
			return l.Replace("\\", "\\\\").Replace("\"", "\\\"");
		}

		private static string GetEmptyGraphDot()
		{
			return @"digraph {
  node [shape=box, style=rounded];
  ""暂无数据"" [label=""暂无关系数据"", style=""filled"", fillcolor=""#f0f0f0""];
}";
		}

		public static string ConvertToDot(KnowledgeGraph graph)
		{
			if (graph == null || graph.Triplets == null || graph.Triplets.Triplet == null || graph.Triplets.Triplet.Count == 0)
			{
				return GetEmptyGraphDot();
			}
			StringBuilder stringBuilder = new StringBuilder();
			stringBuilder.AppendLine("digraph {");
			stringBuilder.AppendLine("  node [shape=box, style=rounded];");
			stringBuilder.AppendLine();
			foreach (Triplet item in graph.Triplets.Triplet)
			{
				if (item != null)
				{
					string text = EscapeDot(item.Head);
					string text2 = EscapeDot(item.Tail);
					string value = EscapeDot(item.Relation);
					if (!text.Equals(text2))
					{
						stringBuilder.AppendLine("  \"" + text + "\" [label=\"" + text + "\"];");
					}
					stringBuilder.AppendLine("  \"" + text + "\" -> \"" + text2 + "\" [label=\"" + value + "\"];");
				}
			}
			stringBuilder.AppendLine("}");
			return stringBuilder.ToString();
		}
	}
}
