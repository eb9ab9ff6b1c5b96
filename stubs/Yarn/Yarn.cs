// Stand-in for Yarn Spinner 1: its dialogue types and a small runner of Yarn 1 node text.
using System;
using System.Collections;
using System.Collections.Generic;
using UnityEngine;

namespace Yarn {
	public struct Line { public string text; }
	public struct Command { public string text; }
	public struct Options { public IList<string> options; }
	public delegate void OptionChooser(int selectedOptionIndex);
}

namespace Yarn.Unity {
	public abstract class DialogueUIBehaviour : MonoBehaviour {
		public abstract IEnumerator RunLine(Line line);
		public abstract IEnumerator RunOptions(Options optionsCollection, OptionChooser optionChooser);
		public abstract IEnumerator RunCommand(Command command);
		public virtual IEnumerator DialogueComplete() { yield break; }
	}

	public abstract class VariableStorageBehaviour : MonoBehaviour {
		public abstract void ResetToDefaults();
	}

	public class DialogueRunner : MonoBehaviour {
		/// <summary>Yarn 1 source texts, each holding one or more nodes.</summary>
		public string[] sourceText;
		public bool isDialogueRunning { get; private set; }
		public DialogueSpeaker primarySpeaker { get; private set; }

		public void StartDialogue(string node, DialogueSpeaker speaker) {
			if (isDialogueRunning) return;
			Dictionary<string, List<string>> nodes = Parse();
			Body(nodes, node);
			primarySpeaker = speaker;
			isDialogueRunning = true;
			VariableStorageBehaviour variables = GetComponent<VariableStorageBehaviour>();
			if (variables) variables.ResetToDefaults();
			StartCoroutine(Run(nodes, node));
		}

		/// <summary>Stops the dialogue and the UI coroutine it waits on.</summary>
		public void Stop() {
			StopAllCoroutines();
			isDialogueRunning = false;
		}

		// Header lines until "---" ("title:" names the node), body lines until "===".
		Dictionary<string, List<string>> Parse() {
			var nodes = new Dictionary<string, List<string>>();
			foreach (string text in sourceText) {
				string title = null;
				List<string> body = null;
				foreach (string raw in text.Split('\n')) {
					string line = raw.Trim();
					if (body == null) {
						if (line == "---") nodes[title] = body = new List<string>();
						else if (line.StartsWith("title:")) title = line.Substring(6).Trim();
					} else if (line == "===") body = null;
					else if (line != "" && !line.StartsWith("//")) body.Add(line);
				}
			}
			return nodes;
		}

		static List<string> Body(Dictionary<string, List<string>> nodes, string node) {
			if (!nodes.TryGetValue(node, out List<string> body)) throw new ArgumentException("Yarn node not found: " + node);
			return body;
		}

		// "[[Node]]" jumps at once; "[[Text|Node]]" lines are offered as options at the node's end.
		IEnumerator Run(Dictionary<string, List<string>> nodes, string node) {
			DialogueUIBehaviour ui = GetComponent<DialogueUIBehaviour>();
			while (node != null) {
				string next = null;
				var texts = new List<string>();
				var targets = new List<string>();
				foreach (string line in Body(nodes, node)) {
					string inner = line.Length < 4 ? "" : line.Substring(2, line.Length - 4).Trim();
					// Every <<...>> line, including Yarn's <<if>> and <<set>>, goes to the UI as a
					// command here; Yarn Spinner evaluates those itself.
					if (line.StartsWith("<<") && line.EndsWith(">>"))
						yield return StartCoroutine(ui.RunCommand(new Command { text = inner }));
					else if (line.StartsWith("[[") && line.EndsWith("]]")) {
						string[] link = inner.Split('|');
						if (link.Length == 1) { next = inner; break; }
						texts.Add(link[0].Trim());
						targets.Add(link[1].Trim());
					} else yield return StartCoroutine(ui.RunLine(new Line { text = line }));
				}
				if (next == null && texts.Count > 0) {
					int chosen = -1;
					yield return StartCoroutine(ui.RunOptions(new Options { options = texts }, i => chosen = i));
					if (chosen >= 0) next = targets[chosen];
				}
				node = next;
			}
			yield return StartCoroutine(ui.DialogueComplete());
			isDialogueRunning = false;
		}
	}
}
