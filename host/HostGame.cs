// The host's game session: starts the game from its boot scene with fresh static state, runs one
// command at a time (the console program and the tests both use it) and shows the game state.
using System;
using System.Collections;
using System.Collections.Generic;
using System.Globalization;
using System.IO;
using System.Linq;
using System.Reflection;
using UnityEngine;
using UnityEngine.EventSystems;
using UnityEngine.UI;
using Object = UnityEngine.Object;

public static class HostGame
{
	static readonly Assembly Game = typeof(GameManager).Assembly;
	static List<(FieldInfo field, object value, object[] items)> initialStatics;

	/// <summary>True after a quit command.</summary>
	public static bool Quitting { get; private set; }

	/// <summary>
	/// Starts a new session: clears the engine and every static field of the game and its
	/// stand-ins back to its first value, points the save folder at persistentDataDir (null keeps
	/// the environment's), loads the boot scene and runs frames until the menu is live.
	/// </summary>
	public static void Start(string persistentDataDir)
	{
		initialStatics ??= Statics().Select(f => (f, f.GetValue(null), Items(f.GetValue(null)))).ToList();
		Engine.Reset();
		foreach (var (field, value, items) in initialStatics) {
			if (!field.IsInitOnly) field.SetValue(null, value);
			if (value is IList list) { list.Clear(); foreach (var i in items) list.Add(i); }
			else if (value is IDictionary map) { map.Clear(); foreach (DictionaryEntry e in items) map.Add(e.Key, e.Value); }
		}
		Quitting = false;
		if (persistentDataDir != null) {
			Directory.CreateDirectory(persistentDataDir);
			Environment.SetEnvironmentVariable("UNITY_PERSISTENT_DATA_PATH", persistentDataDir);
		}
		PlayerPrefs.Reload();
		Animator.TriggerSet -= Scenes.OnTrigger;
		Animator.TriggerSet += Scenes.OnTrigger;
		Engine.SceneBuilder = Scenes.Build;
		Engine.BeginSceneBuild();
		Scenes.Build("Boot");
		Engine.EndSceneBuild();
		for (int i = 0; i < 1200 && !MenuLive(); i++) Engine.Step();
		if (!MenuLive()) Debug.LogError("host: the menu did not come up");
		Engine.Step();
	}

	// Static fields of the game's assembly (src and stand-ins), not constants.
	static IEnumerable<FieldInfo> Statics() => Game.GetTypes().Where(t => !t.IsGenericTypeDefinition)
		.SelectMany(t => t.GetFields(BindingFlags.Static | BindingFlags.Public | BindingFlags.NonPublic | BindingFlags.DeclaredOnly))
		.Where(f => !f.IsLiteral);

	static object[] Items(object value) => value is IList l ? l.Cast<object>().ToArray()
		: value is IDictionary d ? d.Keys.Cast<object>().Select(k => (object)new DictionaryEntry(k, d[k])).ToArray() : null;

	// The menu is live: the FSM in the menu state, every remote parameter in, the intro ended, no panel moving.
	static bool MenuLive()
	{
		var gm = GameManager.GetInstance();
		var rs = RemoteSettingsManager.Instance;
		if (!gm || !rs || !Scenes.IntroDone || Object.FindObjectsOfType<Panel>().Any(x => x.Moving)) return false;
		try { return GameManager.CurrentStateID == StateID.MenuStateID && rs.NumberOfRemoteParametersReady == rs.numberOfRemoteParametersToSync; }
		catch (NullReferenceException) { return false; }
	}

	/// <summary>Runs one command line and returns what it printed, starting with "> line".</summary>
	public static string Exec(string line)
	{
		var output = new StringWriter();
		TextWriter console = Console.Out;
		Console.SetOut(output);
		try {
			Console.WriteLine("> " + line);
			Run(line.Trim());
		} catch (Exception e) {
			Console.WriteLine("ERROR: " + (e is TargetInvocationException t ? t.InnerException : e).Message);
		} finally {
			Console.SetOut(console);
		}
		return output.ToString();
	}

	static void Run(string line)
	{
		string[] words = line.Split(' ', StringSplitOptions.RemoveEmptyEntries);
		string rest = words.Length > 1 ? line.Substring(line.IndexOf(' ') + 1).Trim() : "";
		switch (words.Length == 0 ? "" : words[0]) {
			case "tilt": {
				// A phone reads gravity: z completes the unit vector, so a tilt taken as neutral
				// (Calibrate) still leaves both axes to steer with.
				float x = Num(words[1]), y = Num(words[2]);
				Input.SetAcceleration(new Vector3(x, y, -Mathf.Sqrt(Mathf.Max(0f, 1f - x * x - y * y))));
				break;
			}
			case "touch":
				Vector3 screen = Camera.main.WorldToScreenPoint(new Vector3(Num(words[1]), Num(words[2]), 0f));
				Input.SetTouch(new Vector2(screen.x, screen.y));
				break;
			case "release":
				Input.ReleaseTouch();
				break;
			case "key":
				if (rest != "escape") throw new ArgumentException("unknown key " + rest);
				Input.PressKey(KeyCode.Escape);
				Engine.Step();
				break;
			case "click":
				Click(rest);
				break;
			case "tap":
				Tap(rest);
				break;
			case "call":
				Call(rest);
				break;
			case "wait":
				Engine.Run(Num(rest));
				break;
			case "show":
				Show();
				break;
			case "pause":   // the game put away (true) or brought back (false), as a phone sends it
				bool away = bool.Parse(rest);
				Engine.SendToAll(away ? "OnApplicationFocus" : "OnApplicationPause", false);
				Engine.SendToAll(away ? "OnApplicationPause" : "OnApplicationFocus", true);
				break;
			case "quit":
				Quitting = true;
				break;
			default:
				throw new ArgumentException("unknown command " + line);
		}
	}

	static float Num(string s) => float.Parse(s, CultureInfo.InvariantCulture);

	// The Button on the active object named NAME; "NAME N" picks the N-th (from 0) of several.
	static void Click(string name)
	{
		var buttons = Object.FindObjectsOfType<Button>().Where(b => b.name == name).ToList();
		int last = name.LastIndexOf(' ');
		if (buttons.Count == 0 && last > 0 && int.TryParse(name.Substring(last + 1), out int n))
			buttons = Object.FindObjectsOfType<Button>().Where(b => b.name == name.Substring(0, last)).Skip(n).ToList();
		if (buttons.Count == 0) Console.WriteLine("ERROR: no active button named " + name);
		else if (!buttons[0].IsInteractable()) Console.WriteLine("ERROR: button " + name + " is not interactable");
		else buttons[0].onClick.Invoke();
	}

	// A finger on the button for a frame (the EventSystem selects it, raycasts find it), lifted, then its click.
	static void Tap(string name)
	{
		var b = Object.FindObjectsOfType<Button>().FirstOrDefault(x => x.name == name);
		if (b != null && EventSystem.current != null) {
			EventSystem.current.SetSelectedGameObject(b.gameObject);
			EventSystem.current.pointerOver = b.gameObject;
			Input.SetTouch(new Vector2(b.transform.position.x, b.transform.position.y));
			Engine.Step();
			Input.ReleaseTouch();
			Engine.Step();
			EventSystem.current.pointerOver = null;
		}
		Click(name);
	}

	// Type.Method [arg]: a public method of the live component of that type (or a static one).
	static void Call(string text)
	{
		string target = text.Split(' ')[0], arg = text.Length > target.Length ? text.Substring(target.Length).Trim() : null;
		int dot = target.LastIndexOf('.');
		string typeName = target.Substring(0, Math.Max(dot, 0)), methodName = target.Substring(dot + 1);
		Type type = Game.GetType(typeName) ?? Game.GetTypes().FirstOrDefault(t => t.Name == typeName)
			?? throw new ArgumentException("no type " + typeName);
		string[] words = arg?.Split(' ', StringSplitOptions.RemoveEmptyEntries);   // several arguments: one a word
		foreach (var m in type.GetMethods(BindingFlags.Public | BindingFlags.Instance | BindingFlags.Static)
			.Where(m => m.Name == methodName && (arg == null ? m.GetParameters().Length == 0 : m.GetParameters().Length == 1 || m.GetParameters().Length == words.Length))) {
			object[] args = null;
			if (arg != null) {
				var ps = m.GetParameters();
				args = new object[ps.Length];
				if (Enumerable.Range(0, ps.Length).Any(i => !TryConvert(ps.Length == 1 ? arg : words[i], ps[i].ParameterType, out args[i]))) continue;
			}
			object self = null;
			if (!m.IsStatic && (self = Object.FindObjectOfType(type)) == null)
				throw new ArgumentException("no live " + typeName);
			object result = m.Invoke(self, args);
			if (m.ReturnType != typeof(void) && !(result is IEnumerator)) Console.WriteLine("= " + result);
			return;
		}
		throw new ArgumentException("no public method " + methodName + (arg == null ? "()" : "(" + arg + ")") + " on " + typeName);
	}

	static bool TryConvert(string s, Type type, out object value)
	{
		value = null;
		try {
			if (type == typeof(string)) value = s;
			else if (type.IsEnum) value = int.TryParse(s, out int i) ? Enum.ToObject(type, i) : Enum.Parse(type, s, true);
			else if (type == typeof(int) || type == typeof(float) || type == typeof(bool) || type == typeof(long) || type == typeof(double))
				value = Convert.ChangeType(s, type, CultureInfo.InvariantCulture);
			return value != null;
		} catch (Exception) {
			return false;
		}
	}

	// The game state: FSM state, level, pause, player rectangle, fill, clock, lives, credits, stocks, panels.
	static void Show()
	{
		var grid = GridManager.Instance;
		var psm = Object.FindObjectOfType<PlayStateManager>();
		var save = Object.FindObjectOfType<SaveDataManager>();
		if (!grid || !psm || !save) { Console.WriteLine("ERROR: the game scene is not loaded"); return; }
		Transform p = psm.player.transform;
		var clock = Object.FindObjectOfType<CountDown>();
		var bubble = Object.FindObjectOfType<PercentageManager>();
		SaveData data = save.localCopyOfData;
		Console.WriteLine("state: " + GameManager.CurrentStateID + "  level: " + (grid.GetCurrentLevel() + 1) + "/" + grid.GetMaxLevel()
			+ "  paused: " + psm.pause + "  dying: " + psm.player.Dying);
		Console.WriteLine(string.Format(CultureInfo.InvariantCulture, "player: position ({0:0.00}, {1:0.00}) scale ({2:0.00}, {3:0.00})",
			p.position.x, p.position.y, p.localScale.x, p.localScale.y));
		Console.WriteLine("fill: " + bubble.percentageText.text + "  countdown: " + (clock.countDownText.text == "" ? "-" : clock.countDownText.text) + (clock.Counting ? " (counting)" : " (stopped)"));
		Console.WriteLine("lives: " + LivesManager.LivesAvailable + "  credits: " + data.CreditsAvailable + "  stocks: revive " + data.ReviveAbilityAvailable
			+ ", infinite time " + data.TimeAbilityAvailable + ", immortality " + data.ImmortalityAbilityAvailable);
		if (psm.player.Dying) Console.WriteLine("death: " + psm.player.deathReason.text + (psm.player.deathAnimator.GetBool("revive") ? "  (revive offered)" : ""));
		Console.WriteLine("panels: " + string.Join(", ", Object.FindObjectsOfType<Panel>().Where(x => x.Visible).Select(x => x.name)));
		var om = Object.FindObjectOfType<OptionManager>();
		string Icon(string name) => GameObject.Find(name)?.GetComponent<Image>().sprite?.name ?? "-";
		string Db(string p) => om.audioMixer.GetFloat(p, out float v) ? v + " dB" : "-";
		Console.WriteLine("options: music " + Db("musicVol") + " / " + Db("soundTrackVol") + " (" + Icon("Music") + "), sfx " + Db("sfxVol") + " (" + Icon("Sfx")
			+ "), control " + Icon("JoystickControl") + ", sensitivity " + om.slider.value + ", " + om.versionText.text);
		var cam = Camera.main;
		Console.WriteLine(string.Format(CultureInfo.InvariantCulture, "screen: blur {0}, game fade {1:0.00}, camera offset ({2:0.00}, {3:0.00}), background {4}",
			cam.GetComponent<UnityStandardAssets.ImageEffects.Blur>().enabled ? "on" : "off", Object.FindObjectOfType<BaseEvents>().gameFadeImage.color.a,
			cam.transform.localPosition.x, cam.transform.localPosition.y, cam.backgroundColor));
		Console.WriteLine("showing: " + string.Join(", ", Object.FindObjectsOfType<CanvasGroup>().Where(g => g.alpha > 0).Select(g => g.name)));
		foreach (var t in Object.FindObjectsOfType<Tutorial>()) Console.WriteLine("tutorial: " + t.name + " (a tap goes on)");
	}

	/// <summary>The first live component of a type, for tests.</summary>
	public static T Find<T>() where T : Object => Object.FindObjectOfType<T>();

	/// <summary>The active object with that name, for tests.</summary>
	public static GameObject Named(string name) => GameObject.Find(name);
}
