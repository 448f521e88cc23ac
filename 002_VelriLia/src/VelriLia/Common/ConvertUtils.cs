/*
 * Turns knowledge-graph triplets into Graphviz DOT text, either from "head|tail|relation" strings
 * or from a KnowledgeGraph object. Both paths write the same header, node and edge lines, and both
 * fall back to a single placeholder graph when there is nothing to draw.
 */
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
			foreach (string line in triplets)
			{
				if (string.IsNullOrWhiteSpace(line))
				{
					continue;
				}
				// The split order is head, tail, relation, so "A|B|r" draws A -> B labelled r.
				// Blank lines are skipped, and so is any line without exactly two bars.
				string[] parts = line.Split(new char[1] { '|' });
				if (parts.Length == 3)
				{
					string head = EscapeDot(parts[0].Trim());
					string tail = EscapeDot(parts[1].Trim());
					string relation = EscapeDot(parts[2].Trim());
					// A node line is written only when head and tail differ; a self-loop still
					// gets its edge, which creates the node in Graphviz. Repeated heads give
					// repeated node lines.
					if (!head.Equals(tail))
					{
						stringBuilder.AppendLine("  \"" + head + "\" [label=\"" + head + "\"];");
					}
					stringBuilder.AppendLine("  \"" + head + "\" -> \"" + tail + "\" [label=\"" + relation + "\"];");
				}
			}
			stringBuilder.AppendLine("}");
			return stringBuilder.ToString();
		}

		private static string EscapeDot(string text)
		{
			if (text == null)
			{
				return string.Empty;
			}
			// Backslashes are doubled before quotes are escaped; in the other order, the backslash
			// added for a quote would itself be doubled. a"b becomes a\"b.
			return text.Replace("\\", "\\\\").Replace("\"", "\\\"");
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
				// Null triplets are skipped, and a null Head, Tail or Relation becomes an empty
				// string through EscapeDot.
				if (item != null)
				{
					string head = EscapeDot(item.Head);
					string tail = EscapeDot(item.Tail);
					string relation = EscapeDot(item.Relation);
					if (!head.Equals(tail))
					{
						stringBuilder.AppendLine("  \"" + head + "\" [label=\"" + head + "\"];");
					}
					stringBuilder.AppendLine("  \"" + head + "\" -> \"" + tail + "\" [label=\"" + relation + "\"];");
				}
			}
			stringBuilder.AppendLine("}");
			return stringBuilder.ToString();
		}
	}
}
