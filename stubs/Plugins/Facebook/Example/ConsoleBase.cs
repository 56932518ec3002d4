// Stand-in for the Facebook SDK for Unity's example scaffolding (not rebuilt here): buttons and text fields without drawing.
using System.Collections.Generic;
using UnityEngine;

namespace Facebook.Unity.Example
{
	public class ConsoleBase : MonoBehaviour
	{
		// Stand-in only: what the next GUI pass will see as pressed or typed, by label; the control
		// drawn with that label uses it up.
		static readonly HashSet<string> pressed = new HashSet<string>();
		static readonly Dictionary<string, string> typed = new Dictionary<string, string>();

		public static void Press(string label)
		{
			pressed.Add(label);
		}

		public static void EnterText(string label, string text)
		{
			typed[label] = text;
		}

		public string Status { get; set; }

		protected bool Button(string label)
		{
			return pressed.Remove(label);
		}

		protected void LabelAndTextField(string label, ref string text)
		{
			string value;
			if (typed.Remove(label, out value)) text = value;
		}
	}
}
