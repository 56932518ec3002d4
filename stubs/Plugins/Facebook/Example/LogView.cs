// Stand-in for the Facebook SDK for Unity's example scaffolding (not rebuilt here): the examples' log, kept as lines.
using System.Collections.Generic;

namespace Facebook.Unity.Example
{
	public static class LogView
	{
		public static readonly List<string> Lines = new List<string>();

		public static void AddLog(string log)
		{
			Lines.Add(log);
		}
	}
}
